/*
 * Tests the chip store. Chips reads the local store balance and ServerChips reads the server's
 * global amount, and the tests check that the two agree. One test walks through refused purchases,
 * an ad reward and a paid pack, tracking the total of global chips plus chips sitting at a table.
 * The other sets the global amount directly and checks that SynchWithGlobalAmount moves the local
 * balance to match, both upward and downward.
 */
namespace Tests
{
    using Assets._10_Scripts.Buisness;
    using Assets.Scripts.Enums;
    using Assets.Scripts.Utils;

    using Soomla.Store;

    using UnityEngine;
    using UnityEngine.Advertisements;

    using Xunit;

    using static Harness;

    public class StoreTests
    {
        /// <summary>
        /// Store is the dialog's path, and PopUp is the prefix for the pack entries inside it.
        /// </summary>
        private const string Store = "Canvas/Main/DialogueStore", PopUp = Store + "/PopUp/";

        private static long Chips
        {
            get { return StoreInventory.GetItemBalance(CurrencyConst.Chip); }
        }

        private static long ServerChips
        {
            get { return ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.GlobalAmount; }
        }

        [Fact]
        public void StoreSellsPacksAndKeepsTheChipsInStepWithTheServer()
        {
            StartAsGuest();
            Do("click Canvas/Main/TopBar/ButtonStore");
            Until(() => Visible(PopUp + "Pack3"));
            Assert.Equal("Small pack", Text(PopUp + "Pack1/TextName"));
            Assert.Equal("0.99€", Text(PopUp + "Pack1/TextPrice"));
            Assert.Equal("Large pack", Text(PopUp + "Pack3/TextName"));
            Assert.Equal("Free chips", Text(PopUp + "PackAd/TextName"));

            // The market answers unpaid, no ad is ready, then an ad is skipped: nothing happens.
            Do("click " + PopUp + "Pack1/ButtonBuy");
            // This first ad click happens before any ad is set as ready, so it must give nothing.
            Do("click " + PopUp + "PackAd/ButtonBuy");
            Advertisement.SetStandIn(true, ShowResult.Skipped);
            Do("click " + PopUp + "PackAd/ButtonBuy");
            // RunFor lets 0.3 seconds pass, so any late reward would show before the unchanged
            // state is checked.
            EngineHost.RunFor(0.3);
            Assert.True(Visible(Store));
            Assert.Equal("11,000", Text("Canvas/Main/TopBar/TextAmount"));

            // A watched ad gives the pack's chips and the server credits them, with no table in a room.
            Advertisement.SetStandIn(true, ShowResult.Finished);
            Do("click " + PopUp + "PackAd/ButtonBuy");
            // The ad pack adds 500 chips: 11,000 + 500 gives 11,500. The dialog also closes.
            Until(() => Find(Store) == null && Text("Canvas/Main/TopBar/TextAmount") == "11,500");
            Do("click " + Table1 + "/Lobby/ButtonQuickPlay");
            var player = ApplicationManager.Instance.PartysManagers[0].PokerPlayer;
            // Quick play moves chips from the global amount onto the table. The test waits for the
            // buy-in, then checks that global plus table chips still total 11500 and that the
            // local balance equals the global amount.
            Until(() => player.BasePlayer.GameAmount > 0 && ServerChips + player.BasePlayer.GameAmount == 11500 && Chips == ServerChips);

            // A paid market purchase sends the buy; the server credits it and refreshes the table's store.
            SoomlaStore.SetStandInMarketPays(true);
            // The current list reference is kept so the wait below can tell when a new list has
            // replaced it.
            var packs = PokerStore.Instance.LstVirtualCurrencyPack;
            Do("click Canvas/Main/TopBar/ButtonStore");
            Until(() => Visible(PopUp + "Pack1/ButtonBuy"));
            Do("click " + PopUp + "Pack1/ButtonBuy");
            // Pack1 credits 5000 chips: 11500 + 5000 gives 16500 across global and table chips.
            // The reference check confirms the table's store list was refreshed.
            Until(() => PokerStore.Instance.LstVirtualCurrencyPack != packs && ServerChips + player.BasePlayer.GameAmount == 16500);
            Assert.Null(Find(Store));
            Assert.Equal(ServerChips, Chips);
            // The top bar shows only the global part of the total. For example, with 1000 chips on
            // the table it reads "15,500".
            Until(() => Text("Canvas/Main/TopBar/TextAmount") == Util.ConvertMoneyToString(16500 - player.BasePlayer.GameAmount));
        }

        [Fact]
        public void SynchWithGlobalAmountGivesOrTakesTheDifference()
        {
            StartAsGuest();
            // 12345 is above the guest's 11000 and 678 is below it, so the loop covers both adding
            // and removing chips.
            foreach (var amount in new long[] { 12345, 678 })
            {
                ApplicationManager.Instance.GlobalPartyManager.PokerPlayer.PlayerProperties.GlobalAmount = amount;
                PokerStore.SynchWithGlobalAmount();
                Assert.Equal(amount, Chips);
            }
        }
    }
}
