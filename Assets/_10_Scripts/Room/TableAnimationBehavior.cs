/*
 * Plays the table animations on the object that holds PlacePlayerBehavior: chips flying from
 * players to the pot, chips from the pot to winners, and card backs dealt to seated players. Seat
 * objects come from PlacePlayerBehavior.PlayersGameObjects and are matched to the given player IDs
 * through their PokerPlayer. Each chip is a clone of the ImageToken template driven by
 * AnimTokenBehavior. Update destroys the entries of LstAnimToken that have stopped playing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Sound;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets._10_Scripts.Room
{
    public class TableAnimationBehavior : MonoBehaviour
    {
        public GameObject ImageToken;
        public GameObject Pot;

        public TableAnimationBehavior()
        {
            this.LstAnimToken = new List<GameObject>();
        }

        /// <summary>
        /// Token objects here are destroyed and removed by Update once AnimTokenBehavior.Playing is
        /// false.
        /// </summary>
        public List<GameObject> LstAnimToken { get; set; }

        /// <summary>
        /// Takes player IDs. Seats without a player, or whose ID is not in the array, are skipped,
        /// and a duplicated ID still animates its seat once. Each matched seat gets a fresh token
        /// with empty text that flies from the seat's info-box token to the pot.
        /// </summary>
        public void MoneyToPot(int[] players)
        {
            var placePlayerBehavior = this.GetComponent<PlacePlayerBehavior>();
            var lstPlayersUI = placePlayerBehavior.PlayersGameObjects.Where(o =>
            {
                var player = o.GetComponent<PlayerBehavior>();
                return player.Player != null && players.Contains(player.Player.ID);
            }).ToList();

            foreach (var playerUI in lstPlayersUI)
            {
                var anim = Instantiate(this.ImageToken);
                GameObject playerInfo = playerUI.GetComponent<PlayerBehavior>().RectInfo.GetComponent<RectInfoBehavior>().ImageToken;

                (anim.transform.FindChild("TextAmount")).GetComponent<Text>().text = string.Empty;

                anim.GetComponent<AnimTokenBehavior>()
                    .PlayTokenToPot(playerUI, playerInfo, this.Pot, this.ImageToken);
            }
        }

        public void MoneyToPlayer(int[] players)
        {
            this.StartCoroutine(this.MoneyToPlayerCoroutine(players));
        }

        /// <summary>
        /// Waits 1 s and plays the big-money sound, then sends each matched winner a token labelled
        /// with that player's WinAmount. Playing is set before the flight starts.
        /// </summary>
        private IEnumerator MoneyToPlayerCoroutine(int[] players)
        {
            yield return new WaitForSeconds(1);
            PokerSoundManager.Instance.SoundBehaviour.PlayBigMoney();

            var placePlayerBehavior = this.GetComponent<PlacePlayerBehavior>();
            var lstPlayersUI = placePlayerBehavior.PlayersGameObjects.Where(o =>
            {
                var player = o.GetComponent<PlayerBehavior>();
                return player.Player != null && players.Contains(player.Player.ID);
            }).ToList();

            foreach (var playerUI in lstPlayersUI)
            {
                var anim = Instantiate(this.ImageToken);
                anim.GetComponent<AnimTokenBehavior>().Playing = true;

                var txtAmount =
                    Util.ConvertMoneyToString(playerUI.GetComponent<PlayerBehavior>().Player.BasePlayer.WinAmount);
                (anim.transform.FindChild("TextAmount")).GetComponent<Text>().text = txtAmount;

                anim.GetComponent<AnimTokenBehavior>().PlayPotToPlayer(playerUI, this.Pot, this.ImageToken);
            }
        }

        /// <summary>
        /// Destroy takes effect only at the end of the frame, so the removal loop below can still
        /// read AnimTokenBehavior on the destroyed entries. The loop removes them one at a time
        /// until none that has stopped playing is left.
        /// </summary>
        public void Update()
        {
            foreach (var anim in this.LstAnimToken.Where(o => !o.GetComponent<AnimTokenBehavior>().Playing))
            {
                Destroy(anim);
            }

            while (this.LstAnimToken.Any(o => !o.GetComponent<AnimTokenBehavior>().Playing))
            {
                this.LstAnimToken.Remove(this.LstAnimToken.FirstOrDefault(o => !o.GetComponent<AnimTokenBehavior>().Playing));
            }
        }

        /// <summary>
        /// Takes a snapshot of the seated seats at call time; later seat changes do not affect this
        /// deal.
        /// </summary>
        public void DistributeCard()
        {
            var placePlayerBehavior = this.GetComponent<PlacePlayerBehavior>();
            var lstPlayersUI = placePlayerBehavior.PlayersGameObjects.Where(o =>
            {
                var player = o.GetComponent<PlayerBehavior>();
                return player.Player != null;
            }).ToList();

            this.StartCoroutine(this.Distribute(lstPlayersUI));
        }

        /// <summary>
        /// Deals in two passes with 0.1 s between seats. The first pass ends by starting the
        /// second, and only the final seat of the second pass gets lastAnim true. For example, 3
        /// players give 6 Play calls, with the flag on the sixth. An empty list runs both passes
        /// with no calls.
        /// </summary>
        private IEnumerator Distribute(List<GameObject> lstPlayersUI, bool last = false)
        {
            var lastAnim = false;
            foreach (var playerUI in lstPlayersUI)
            {
                var playerBehavior = playerUI.GetComponent<PlayerBehavior>();
                if (playerUI == lstPlayersUI.Last() && last)
                {
                    lastAnim = true;
                }

                playerBehavior.ImageCardBack.GetComponent<AnimCardBehavior>().Play(playerBehavior, lastAnim);
                yield return new WaitForSeconds(0.1f);
            }

            if (!last)
            {
                this.StartCoroutine(this.Distribute(lstPlayersUI, true));
            }
        }
    }
}
