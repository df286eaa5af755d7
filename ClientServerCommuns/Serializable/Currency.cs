/*
 * Serializable currency entry with a name, description and item id.
 */
using System;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
	public class Currency
    {
		public string Name { get; set; }
		public string Description { get; set; }
        public string CurrencyItemId { get; set; }
    }
    
}
