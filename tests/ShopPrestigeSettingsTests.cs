using System;
using System.Linq;
using AlleTro;
using ClashOfClickers;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
using PluginsTemplate.Managers;
using TaldeNor.DataTypes;
using TaldeNor.UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Jobs 11, 12, 13 and 15: the shop, the merchant, prestige with the skill tree, settings with notifications; then
    // the rules they rest on.
    public class ShopPrestigeSettingsTests
    {
        [Fact]
        public void ShopSellsItemsAndARunningDealForGemsAndLeavesGemPacksAndTheStarterPackUnpaid()
        {
            using (var play = new Play(user =>
            {
                user.ModifyResource3Hard(500);
                user.ItemsExtraItemsFisrtEventDateSet[0] = true;
                user.ItemsExtraItemsNextEvent[0] = DateTime.Now.AddMinutes(-1);
            }))
            {
                var refusals = 0;
                Action<LogType, string> watch = (type, text) => refusals += text.Contains("Purchase Failed") ? 1 : 0;
                Debug.logMessage += watch;
                var apples = EconomyManager.Instance.GetShopItems(0);
                var gems = UserManager.Instance.Resource3Hard;

                var items = play.Do("tap buttonShopControlInput", "wait 2", "tap pageSelectButtons#1", "wait 1", "screen");
                play.Do("tap payButton#0", "wait 1", "tap payDealButton#0", "wait 1");
                Assert.Contains("dealPriceItemsUnits: " + apples.DealPrice, items);
                Assert.DoesNotContain("dealPriceItemsUnits: " + EconomyManager.Instance.GetShopItems(1).DealPrice, items);
                Assert.Equal(apples.Quantity + apples.DealQuantity, UserManager.Instance.IdunApples);
                Assert.Equal(gems - apples.Price - apples.DealPrice, UserManager.Instance.Resource3Hard);

                play.Do("tap pageSelectButtons#2", "wait 1", "tap payButton#0", "wait 1", "tap closeButton", "wait 2");
                play.Do("tap starterPackControlInput", "wait 1", "tap buyControlInput", "wait 1");
                Debug.logMessage -= watch;
                Assert.Equal(2, refusals);
                Assert.False(UserManager.Instance.HasStarterPack);
                Assert.Equal(gems - apples.Price - apples.DealPrice, UserManager.Instance.Resource3Hard);

                // A pack that the store says is paid for is granted once.
                Bridge.PaidProducts.Add(InAppsManager.Instance.GetProductID(0));
                play.Do("tap buttonShopControlInput", "wait 2", "tap pageSelectButtons#2", "wait 1", "tap payButton#0", "wait 1");
                Assert.Equal(gems - apples.Price - apples.DealPrice + EconomyManager.Instance.GetShopGems(0).Quantity, UserManager.Instance.Resource3Hard);
                Assert.Empty(play.Errors);
            }
        }
    }
}
