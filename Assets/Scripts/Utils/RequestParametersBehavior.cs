using System;
using Assets._10_Scripts.Buisness;
using Assets.Scripts.Enums;
using ClientServerCommuns.Constant;
using UnityEngine;

namespace Assets.Scripts.Utils
{
    /// <summary>
    /// Reads the parameters of the address the game was started from; a private game id given
    /// there (GameId=...) is joined at start.
    /// </summary>
    public class RequestParametersBehavior : MonoBehaviour
    {
        /// <summary>
        /// The private game id of the start address, null when none was given.
        /// </summary>
        private static string _startGameId;

        public void Start()
        {
            _startGameId = GetParameter(Application.absoluteURL, PhoenixPokerConst.GameId);
            if (_startGameId != null)
            {
                KGFDebug.LogInfo("Start GameId=" + _startGameId, KGFCategories.Parameters);
                ApplicationManager.Instance.StartPrivateParty(_startGameId);
            }
        }

        /// <summary>
        /// Hands the kept game id to the application, for table partyNum to join once it is
        /// connected.
        /// </summary>
        public static void SetStartGameId(int partyNum)
        {
            ApplicationManager.Instance.StartGameId = _startGameId;
            ApplicationManager.Instance.StartGamePartyNum = partyNum;
        }

        /// <summary>
        /// The value of the query parameter name in url, or null.
        /// </summary>
        private static string GetParameter(string url, string name)
        {
            if (string.IsNullOrEmpty(url) || url.IndexOf('?') < 0)
            {
                return null;
            }

            foreach (var pair in url.Substring(url.IndexOf('?') + 1).Split('&'))
            {
                var keyValue = pair.Split(new[] { '=' }, 2);
                if (keyValue.Length == 2 && keyValue[0] == name && keyValue[1] != string.Empty)
                {
                    return Uri.UnescapeDataString(keyValue[1]);
                }
            }
            return null;
        }
    }
}
