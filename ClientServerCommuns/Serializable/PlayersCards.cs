/*
 * Serializable wrapper holding players' cards in a Hashtable.
 */
using System;
using System.Collections;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class PlayersCards
    {
        public Hashtable PlayersCard { get; set; }
    }
}
