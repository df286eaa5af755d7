/*
 * Serializable wrapper holding per-player properties in a Hashtable.
 */
using System;
using System.Collections;

namespace ClientServerCommuns.Serializable
{
    [Serializable]
    public class PlayersProperties
    {
        public Hashtable ThePlayersProperties { get; set; }
    }
}
