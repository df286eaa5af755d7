/*
 * Holds the server's bind and cave lists as one shared instance. Each received Photon Hashtable is
 * converted into a dictionary keyed by an int id, whose values map byte keys to objects.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Utils;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Assets._10_Scripts.Buisness
{
    public  class ListBinds
    {

        private ListBinds()
        {
            
        }

        /// <summary>
        /// Created once when the class loads; the constructor is private, so this is the only
        /// instance.
        /// </summary>
        public static ListBinds Instance=  new ListBinds();

        public Dictionary<int, Dictionary<byte, object>> ListeBind { get; set; }
        public Dictionary<int, Dictionary<byte, object>> ListeCave { get; set; }

        public double[] GainPerCent { get; set; } 
        public void OnListBindReceived(Hashtable hashtableBinds)
        {
            // Each received list replaces the previous one rather than being merged into it.
            ListeBind = new Dictionary<int, Dictionary<byte, object>>();
            HashToDict(hashtableBinds, ListeBind);
        }
        void HashToDict(Hashtable hashtable, Dictionary<int, Dictionary<byte, object>> dict)
        {
            foreach (DictionaryEntry main in hashtable)
            {
                Dictionary<byte, object> ddata = new Dictionary<byte, object>();
                Hashtable data = (Hashtable)main.Value;
                foreach (DictionaryEntry entree in data)
                {
                    // Inner keys must be bytes and outer keys ints: a key of another type throws
                    // an invalid cast, and a repeated key throws from Add.
                    ddata.Add((byte)entree.Key, entree.Value);
                }
                dict.Add((int)(main.Key), ddata);
            }
        }

        public void OnListCaveReceived(Hashtable hashtableCave)
        {
            ListeCave = new Dictionary<int, Dictionary<byte, object>>();
            HashToDict(hashtableCave, ListeCave);
        }

    }
}
