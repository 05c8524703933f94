/*
 * Links in-app store events to in-game rewards: gem packs at product indexes 0 to 4 and a starter
 * pack at index 5, with ids obtained from InAppsManager by index. Init subscribes to the bought,
 * retrieved and consumed notifications. A bought starter pack is granted directly if the user does
 * not yet own one, and other bought ids are consumed through the bridge. Gems are granted only
 * when the consumed notification arrives. Products retrieved at startup are processed only after
 * Loading reports that everything is loaded.
 */
using UnityEngine;
using ClashOfClickers;
using System;
using TaldeNor.DesignPatterns;
using System.Collections.Generic;
using PluginsTemplate.Managers;

namespace ClashOfClickers.Managers
{
    public class PurchasesManager : Singleton<PurchasesManager>
    {
        /// <summary>
        /// Gem products occupy indexes 0 to 4, which the loops below walk.
        /// </summary>
        private const int GemProductsCount = 5;
        public const int StarterPackProductIndex = 5;

        /// <summary>
        /// Bought ids from the retrieval, kept until OnAllLoadedHandler processes them.
        /// </summary>
        List<string> _boughtProductIds;

        public delegate void StarterPackGainedHandler(PurchasesManager purchaseManager, System.EventArgs e);
        public event StarterPackGainedHandler OnStarterPackGained;

        //----------------------------------------
        //----------------------------------------
        public void Init()
        {
            // Each handler is removed before being added, so calling Init again leaves a single
            // subscription.
            InAppsManager.OnProductBought -= OnProductBoughtHandler;
            InAppsManager.OnProductBought += OnProductBoughtHandler;

            InAppsManager.OnProductRetrieved -= OnProductRetrievedHandler;
            InAppsManager.OnProductRetrieved += OnProductRetrievedHandler;

            InAppsManager.OnProductConsumed -= OnProductConsumedHandler;
            InAppsManager.OnProductConsumed += OnProductConsumedHandler;
        }
        //----------------------------------------
        //----------------------------------------
        public void TryPurchaseGems(int k)
        {
            // k is the product index passed to GetProductID; gems are granted later from the
            // consumed callback, not by this call.
            InAppsManager.Instance.BuyProduct(InAppsManager.Instance.GetProductID(k));
        }
        //----------------------------------------
        //----------------------------------------
        public void TryPurchaseStarterPack()
        {
            InAppsManager.Instance.BuyProduct(InAppsManager.Instance.GetProductID(StarterPackProductIndex));
        }
        //----------------------------------------
        //----------------------------------------
        public void GiveGems(int k)
        {
            CocInt numberGems = EconomyManager.Instance.GetShopGems(k).Quantity;

            // While the gem deal for entry k is active, the quantity is scaled by one plus the
            // extra percent value; for example, 100 gems with 0.5 gives 150. Hero copies may also
            // be added.
            if (EventManager.Instance.IsGemDealGemActive[k])
            {
                numberGems *= 1f + EconomyManager.Instance.GetShopGems(k).DealGemExtraGemsPercent;
                if (EconomyManager.Instance.GetShopGems(k).DealHeroEnabled)
                {
                    for (int u = 0; u < EconomyManager.Instance.GetShopGems(k).DealHeroCopiesHero; u++)
                    {
                        // Each copy is a random hero index from 0 up to, but not including,
                        // GetHeroesCount, at the deal's rarity.
                        HeroesManager.Instance.AddHero(UnityEngine.Random.Range(0, EconomyManager.Instance.GetHeroesCount()), EconomyManager.Instance.GetShopGems(k).DealHeroRarity);
                    }
                }
            }

            // The granted amount is appended to the reason label.
            GameBuilderManager.Instance.UpdateResource3Hard(numberGems, "ShopGems" + numberGems.ToString());
        }
        //----------------------------------------
        //----------------------------------------
        public void GiveStarterPack()
        {
            // Adds the configured number of random heroes at the starter pack rarity, then the
            // items and gems below.
            for (int n = 0; n < EconomyManager.GlobalParameters.StartPackHeroNumberOfCopies; n++)
            {
                HeroesManager.Instance.AddHero(UnityEngine.Random.Range(0, EconomyManager.Instance.GetHeroesCount()), EconomyManager.GlobalParameters.StarterPackHeroRarity);
            }

            UserManager.Instance.ModifyIdunApples(EconomyManager.GlobalParameters.StarterPackApples, "ShopStarter");
            UserManager.Instance.ModifyLifePotionS(EconomyManager.GlobalParameters.StarterPackLifePotionSmall, "ShopStarter");
            UserManager.Instance.ModifyLifePotionM(EconomyManager.GlobalParameters.StarterPackLifePotionMedium, "ShopStarter");
            GameBuilderManager.Instance.UpdateResource3Hard(EconomyManager.GlobalParameters.StarterPackGems, "ShopStarter");

            // Once set, every starter-pack grant path in this class skips the pack.
            UserManager.Instance.HasStarterPack = true;

            NotifyStarterPackGained();
        }
        //----------------------------------------
        //----------------------------------------
        private void OnProductBoughtHandler(string id)
        {
            // A starter pack that is already owned falls to the else branch and is consumed like
            // any other product.
            if (id.Equals(InAppsManager.Instance.GetProductID(StarterPackProductIndex)) && !UserManager.Instance.HasStarterPack)
            {
                GiveStarterPack();
            }
            else
            {
                AlleTro.Bridge.Consume(id);
            }
        }
        //----------------------------------------
        //----------------------------------------
        private void OnProductRetrievedHandler(List<string> bought, List<string> notBought)
        {
            _boughtProductIds = bought;

            // Processing waits for Loading.OnAllLoaded; the handler unsubscribes itself, so it
            // runs once per retrieval.
            Loading.OnAllLoaded += OnAllLoadedHandler;
        }
        //----------------------------------------
        //----------------------------------------
        private void OnAllLoadedHandler(Loading sender, EventArgs e)
        {
            Loading.OnAllLoaded -= OnAllLoadedHandler;


            foreach (string id in _boughtProductIds)
            {
                // Gem ids are consumed here, and their gems are granted when
                // OnProductConsumedHandler receives the consumed notification.
                for (int i = 0; i < GemProductsCount; i++)
                {
                    if (id.Equals(InAppsManager.Instance.GetProductID(i)))
                    {
                        AlleTro.Bridge.Consume(id);
                    }
                }

                if (id.Equals(InAppsManager.Instance.GetProductID(StarterPackProductIndex)) && !UserManager.Instance.HasStarterPack)
                {
                    GiveStarterPack();
                }
            }
        }
        //----------------------------------------
        //----------------------------------------
        private void OnProductConsumedHandler(string productIdentifier)
        {
            // Maps the consumed id back to its gem index; ids that match no gem product grant
            // nothing.
            for(int i = 0; i < GemProductsCount; i++)
            {
                if (productIdentifier.Equals(InAppsManager.Instance.GetProductID(i)))
                {
                    GiveGems(i);
                }
            }
        }
        //----------------------------------------
        //----------------------------------------
        private void OnProductRestoredHandler(string productIdentifier)
        {
            // A restored starter-pack id grants the pack unless the user already has it.
            if (productIdentifier.Equals(InAppsManager.Instance.GetProductID(StarterPackProductIndex)) && !UserManager.Instance.HasStarterPack)
            {
                GiveStarterPack();
            }
        }
        //----------------------------------------
        //----------------------------------------
        private void NotifyStarterPackGained()
        {
            // The null check skips raising the event when nothing is subscribed.
            if (OnStarterPackGained != null)
                OnStarterPackGained(this, EventArgs.Empty);
        }
        //----------------------------------------
    }
}
