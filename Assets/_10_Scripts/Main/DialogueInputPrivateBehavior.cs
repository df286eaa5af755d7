/*
 * Dialogue for joining a private game from a short link. OK appends the typed text to the
 * shortener endpoint constant and sends a BestHTTP GET request. The callback parses the JSON
 * reply, and if its longUrl starts with the private-party server and path, the rest of the URL is
 * the game id passed to Play for a private game. On success it destroys itself and
 * DialoguePrivate, so the creator must set PartyManager and DialoguePrivate first.
 */
using System.Collections.Generic;
using Assets._10_Scripts.Buisness.Interface;
using BestHTTP;
using ClientServerCommuns.Constant;
using Facebook.MiniJSON;
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Assets._10_Scripts.Main
{
    class DialogueInputPrivateBehavior : MonoBehaviour
    {
        #region Public Properties

        public InputField ShortUrlInput;

        public IPartyManager PartyManager { get; set; }

        public GameObject DialoguePrivate { get; set; }
        #endregion

        #region Public Methods

        public void OnButtonCloseClick()
        {
            Destroy(gameObject);
        }
        #endregion

        public void OnOkClick()
        {
            //https://developers.google.com/url-shortener/v1/getting_started#use_url
            var url = PhoenixPokerConst.GoogleApisUrlShortener + ShortUrlInput.text;
            // Send returns at once; the reply arrives later in OnRequestFinished.
            var request = new HTTPRequest(new Uri(url), HTTPMethods.Get, OnRequestFinished);
            request.SetHeader("Content-Type", "application/json; charset=UTF-8");
            request.Send();
        }

        /// <summary>
        /// Failed requests, responses without "longUrl" and long URLs that are not a private game's
        /// are ignored silently, and the dialogue stays open.
        /// </summary>
        private void OnRequestFinished(HTTPRequest originalrequest, HTTPResponse response)
        {
            if (response != null && response.IsSuccess)
            {
                var result = Json.Deserialize(response.DataAsText) as Dictionary<string, object>;
                object longUrl;
                if (result != null && result.TryGetValue("longUrl", out longUrl) && ((string)longUrl).StartsWith(PhoenixPokerConst.PrivatePartyServer + PhoenixPokerConst.PrivatePartyPath))
                {
                    var val = (string)longUrl;
                    // With server plus path "S/P/" and a longUrl of "S/P/abc", the id becomes
                    // "abc".
                    var serverUrl = PhoenixPokerConst.PrivatePartyServer + PhoenixPokerConst.PrivatePartyPath;
                    // The private game id is whatever follows the server URL plus the path.
                    var idPrivateGame = val.Substring(serverUrl.Length, val.Length - serverUrl.Length);
                    PartyManager.Play(true, false, ClientServerCommuns.Enums.GameType.Unknow, 0, 0, idPrivateGame);

                    // Both dialogues are removed so neither remains once the join has started.
                    Destroy(DialoguePrivate);
                    Destroy(gameObject);
                }
            }
        }
    }
}
