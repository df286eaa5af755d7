/*
 * Shows the CoinRouge marker on a table button at full opacity only while that table is on the
 * Room screen and its player is waiting for the next game, and makes it transparent otherwise.
 */
using Assets._10_Scripts.Buisness;
using Assets.Scripts.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Party
{
    public class PartyButtonBehavior : MonoBehaviour
    {
        public GameObject CoinRouge;


        public PartyManager Party { get; set; }

        public void UpdateUI()
        {
            var canvas = CoinRouge.GetComponent<CanvasGroup>();
            canvas.alpha = (Party.Screen == PartyScreen.Room && Party.PokerPlayer.BasePlayer.Status == ClientServerCommuns.Enums.ActivePlayerStatus.WaitingNextGame)
                ? 1f : 0f;
        }

    }
}
