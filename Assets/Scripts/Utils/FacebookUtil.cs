using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Reads the answer of the Facebook "/me" query.
    /// </summary>
    public static class FacebookUtil
    {
        /// <summary>
        /// The profile's plain fields (id, first_name...) as text; lists and objects such as the
        /// friends are left out.
        /// </summary>
        public static Dictionary<string, string> DeserializeJSONProfile(string response)
        {
            var profile = new Dictionary<string, string>();
            var me = Json.Deserialize(response) as Dictionary<string, object>;
            if (me != null)
            {
                foreach (var field in me)
                {
                    if (field.Value != null && !(field.Value is Dictionary<string, object>) && !(field.Value is List<object>))
                    {
                        profile[field.Key] = field.Value.ToString();
                    }
                }
            }
            return profile;
        }

        /// <summary>
        /// The friends, a list of one dictionary per friend (first_name, id, picture); the list
        /// is empty when the answer holds none.
        /// </summary>
        public static object DeserializeJSONFriends(string response)
        {
            var me = Json.Deserialize(response) as Dictionary<string, object>;
            object friends;
            if (me == null || !me.TryGetValue("friends", out friends))
            {
                return new List<object>();
            }

            // The Graph API wraps the list as {"data": [...]}.
            var page = friends as Dictionary<string, object>;
            object data;
            if (page != null && page.TryGetValue("data", out data))
            {
                friends = data;
            }
            return friends as List<object> ?? new List<object>();
        }
    }
}
