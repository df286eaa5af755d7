/*
 * Serializable wrapper holding winner ids in a Hashtable.
 */
using System;
using System.Collections;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class Winners
    {
        public Hashtable WinnersId { get; set; }
    }
}
