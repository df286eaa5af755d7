// Stand-in for Photon's ExitGames.Client.Photon.Hashtable: a dictionary whose foreach yields DictionaryEntry.
namespace ExitGames.Client.Photon
{
    using System.Collections;
    using System.Collections.Generic;

    public class Hashtable : Dictionary<object, object>
    {
        /// <summary> Enumerates the entries as DictionaryEntry, as code written for Photon expects. </summary>
        public new IEnumerator<DictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<object, object> pair in (Dictionary<object, object>)this)
            {
                yield return new DictionaryEntry(pair.Key, pair.Value);
            }
        }
    }
}
