/*
 * Runs a merchant that hands out random offerings and applies their rewards, either at once or as
 * timed bonuses. Once Init has run, Update counts frame time and, after each cooldown, picks an
 * offering by weighted chance and raises OnNewMerchandise. GiveReward or DiscardReward later frees
 * that slot and raises OnConsumedMerchandise. Timed rewards live in UserManager's
 * TemporalOfferings list: their remaining time is cut by the offline gap at init and by frame time
 * in Update. Every frame the bonus fields are zeroed and rebuilt from the live timed rewards.
 * OfferingInfoFuncs and _offeringActions are matched by offering kind index, one giving display
 * text and the other applying the reward.
 */
using static ClashOfClickers.Documents.User;
using TaldeNor.DesignPatterns;
using System;
using UnityEngine;
using ClashOfClickers.Documents;
using PluginsTemplate.Managers;
using ClashOfClickers.UI;

namespace ClashOfClickers.Managers
{
    /// <summary>
    /// The reward lambdas reach this object through Instance because instance field initializers
    /// cannot use this, so they act on the singleton instance.
    /// </summary>
    public class OfferingManager : Singleton<OfferingManager>
    {
        #region Public Methods

        /// <summary>
        /// Update does nothing until this sets _managerInitialized; the offline gap is then applied
        /// to stored timed offerings.
        /// </summary>
        public void Init()
        {
            _timeBetweenCooldown = 0.0f;
            _managerInitialized = true;

            this.InitializeOfferingsBonifications();
        }

        public void InitializeOfferingsBonifications()
        {
            //We got how many seconds the player stays offline   
            var offlineTime = TimeUtil.Instance.Now() - UserManager.Instance.LastBuilderSessionDate;
            // The fraction is cut off, so 90.9 seconds offline counts as 90.
            _secondsOffline = (int)offlineTime.TotalSeconds;

            // Every time initialize
            this.ResetOfferingsBonifications();

            //Set the bonus values
            this.SetOfferingsBonifications();
        }

        /// <summary>
        /// Method for the offline management of the new Merchandise
        /// </summary>
        public void OfflineManagementNewMerchandise()
        {
            // Before the tutorial reaches DONE or FREE_TIME no offers are made for time spent
            // offline.
            if (UserManager.Instance.CurrentTutorial != TutorialState.DONE && UserManager.Instance.CurrentTutorial != TutorialState.FREE_TIME) return;

            // A long absence tries _maxOffers times; NotifyNewMerchandise itself refuses once the
            // count or the shown rows reach the cap, so attempts past it do nothing.
            if (_secondsOffline > EconomyManager.GlobalParameters.MerchantOfflineFillAllTime)
            {
                for (var i = 0; i < _maxOffers; ++i)
                {
                    NotifyNewMerchandise();
                }
            }
            else
            {
                // One offer per full cooldown that fits strictly inside the offline time: with
                // cooldown 600 and 1900 seconds offline the counter goes 600, 1200, 1800 and gives
                // 3 offers, while exactly 1800 seconds gives only 2.
                var sessionTimeCounter = 0.0f;

                sessionTimeCounter += EconomyManager.GlobalParameters.MerchantCooldownTime;

                while (sessionTimeCounter < _secondsOffline)
                {
                    NotifyNewMerchandise();

                    sessionTimeCounter += EconomyManager.GlobalParameters.MerchantCooldownTime;
                }
            }
        }

        /// <summary>
        /// Method to give the reward either for 1X or 2X
        /// </summary>
        public void GiveReward(DocOfferingExtended doc, bool isReward2x = false)
        {
            // The 2x choice uses Val2x and Time2x in place of Val and Time, and analytics is told
            // which one was taken.
            if (isReward2x)
            {
                this.GiveReward(doc.docOffering.OfferKind, doc.docOffering.Val2x, doc.docOffering.Time2x);

                AnalyticsManager.Instance.SendEventMerchant(true, true, doc.docOffering.Description, doc.docOffering.Val2x);
            }
            else
            {
                this.GiveReward(doc.docOffering.OfferKind, doc.docOffering.Val, doc.docOffering.Time);

                AnalyticsManager.Instance.SendEventMerchant(true, false, doc.docOffering.Description, doc.docOffering.Val);
            }

            // The slot is freed whether the reward was applied now or stored as timed.
            _currentOffers--;

            this.NotifyConsumedMerchandise();
        }

        /// <summary>
        /// Method for give the reward
        /// </summary>
        public void GiveReward(int indexOffering, float val, float time = 0.0f)
        {
            // A positive time stores the reward instead, and it first takes effect on the next
            // Update, when the bonuses are rebuilt from the list.
            if (time <= 0.0f)
            {
                _offeringActions[indexOffering](val, 0.0f);
            }
            else
            {
                var temporalOffering = new TemporalOffering();
                temporalOffering.indexOffering = indexOffering;
                temporalOffering.val = val;
                temporalOffering.time = time;

                UserManager.Instance.TemporalOfferings.Add(temporalOffering);
            }
        }

        /// <summary>
        /// Method for miss the reward
        /// </summary>
        public void DiscardReward()
        {
            // Frees the slot with no reward and no analytics event.
            _currentOffers--;
            this.NotifyConsumedMerchandise();
        }

        #endregion Public Methods

        #region Intenal Data

        //General Offer Logic
        private bool _managerInitialized;

        /// <summary>
        /// Frame time gathered since the last offer attempt, in seconds.
        /// </summary>
        private float _timeBetweenCooldown;
        /// <summary>
        /// Raised for each offer attempt that passes the gates in NotifyNewMerchandise, lowered by
        /// each claim or discard.
        /// </summary>
        private int _currentOffers;
        private readonly int _maxOffers = 5;

        /// <summary>
        /// Limit on timed rewards running plus timed offerings shown on screen, checked when an
        /// offering is picked.
        /// </summary>
        private readonly int _maximumNumberTemporalOffers = 1;
        //General Usage Parameters
        private float _temporalBonusOfflineProduction;           // Bonificación de produccion offline
        private float _temporalBonusOfflineC2Production;           // Bonificación de produccion de C2 en offline
        private float _temporalBonusReward;                      // Bonificación de recompensa
        private float _temporalBonusSwipeProduction;             // Bonificación de produccion para el acumulador
        /// <summary>
        /// Like the other bonus fields, this stays zero unless a matching timed reward is live,
        /// because Update zeroes it and re-sets it each frame.
        /// </summary>
        private float _temporalBonusCombo;

        private float _temporalBonusCritic;                     // Probabilidad de exito del critico

        private int _secondsOffline;                             // How many seconds the player remains offline

        /// <summary>
        /// The reward actions write through these setters; a value set from elsewhere lasts only
        /// until the next Update resets it.
        /// </summary>
        public float TemporalBonusOfflineProduction
        {
            get { return _temporalBonusOfflineProduction; }
            set { _temporalBonusOfflineProduction = value; }
        }

        public float TemporalBonusOfflineC2Production
        {
            get { return _temporalBonusOfflineC2Production; }
            set { _temporalBonusOfflineC2Production = value; }
        }

        public float TemporalBonusReward
        {
            get { return _temporalBonusReward; }
            set { _temporalBonusReward = value; }
        }

        public float TemporalBonusSwipeProduction
        {
            get { return _temporalBonusSwipeProduction; }
            set { _temporalBonusSwipeProduction = value; }
        }

        public float TemporalBonusCombo
        {
            get { return _temporalBonusCombo; }
            set { _temporalBonusCombo = value; }
        }

        public float TemporalBonusCritic
        {
            get { return _temporalBonusCritic; }
            set { _temporalBonusCritic = value; }
        }

        /// <summary>
        /// Read-only, so only the manager's own methods change the count.
        /// </summary>
        public int CurrentOffers
        {
            get { return _currentOffers; }
        }

        //Delegados para la logica de ofertas
        public delegate void NewMerchandiseEventHandler(DocOfferingExtended sender, EventArgs e);
        /// <summary>
        /// No offers are made while nothing subscribes, since NotifyNewMerchandise checks for a
        /// subscriber first.
        /// </summary>
        public event NewMerchandiseEventHandler OnNewMerchandise;

        public delegate void UpdateTimerEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised once per frame while the manager is initialized, after the timed rewards have
        /// been ticked.
        /// </summary>
        public event UpdateTimerEventHandler OnUpdateOfferingTimer;

        public delegate void ConsumedMerchandiseEventHandler(object sender, EventArgs e);
        /// <summary>
        /// Raised after a claim or a discard, once the offer count has dropped.
        /// </summary>
        public event ConsumedMerchandiseEventHandler OnConsumedMerchandise;


        //Arrefglo de funciones con la bonificación que arroja la misma oferta         
        public Func<float, string>[] OfferingInfoFuncs = new Func<float, string>[]
        {
            (factorVal) => (EconomyManager.Instance.GetPassiveResourceGeneration(1.0f) * factorVal * (1f+BehaviourModifiersManager.Instance.ResVideoCurrencyModifierValue)).ToPrettyString(2),
            (factorVal) => "+ " + (factorVal * 100.0f).ToString("#") + "%",
            (factorVal) => "+ " + (factorVal * 100.0f).ToString("#") + "%",
            (factorVal) => "x" + factorVal.ToString("#"),
            (factorVal) => "x" + factorVal.ToString("#"),
            (factorVal) => "+ " + ((int)factorVal).ToString(),
            (factorVal) => "+ " + ((int)factorVal).ToString(),
            (factorVal) => "+ " + ((CocInt)(int)factorVal).ToPrettyString(2),
            (factorVal) => "+ " + (factorVal * 100.0f).ToString("#") + "%",
            (factorVal) => "+ " + (factorVal * 100.0f).ToString("#") + "%",
            (factorVal) => (EconomyManager.Instance.CalculateEnemyArmyRewardAtStage(UserManager.Instance.Stage) * factorVal).ToPrettyString(2),
            (factorVal) => "+ " + ((int)factorVal).ToString()
        };

        //Arreglo de funciones que se asocian a las ofertas recibidas
        private Action<float, float>[] _offeringActions = new Action<float, float>[]
        {
            (factorVal, factorTemp) => GameBuilderManager.Instance.UpdateResource1(EconomyManager.Instance.GetPassiveResourceGeneration(1.0f) * factorVal * (1f+BehaviourModifiersManager.Instance.ResVideoCurrencyModifierValue), true),
            (factorVal, factorTemp) => OfferingManager.Instance.TemporalBonusOfflineProduction = factorVal,
            (factorVal, factorTemp) => OfferingManager.Instance.TemporalBonusReward = factorVal,
            (factorVal, factorTemp) => OfferingManager.Instance.TemporalBonusSwipeProduction = factorVal,
            (factorVal, factorTemp) => OfferingManager.Instance.TemporalBonusCombo = factorVal,
            (factorVal, factorTemp) => UserManager.Instance.ModifyIdunApples((int)factorVal, "Merchant"),
            (factorVal, factorTemp) => UserManager.Instance.ModifyLifePotionS((int)factorVal, "Merchant"),
            (factorVal, factorTemp) => GameBuilderManager.Instance.UpdateResource3Hard((CocInt)(int)factorVal, "Merchant"),
            (factorVal, factorTemp) => OfferingManager.Instance.TemporalBonusCritic = factorVal,
            (factorVal, factorTemp) => OfferingManager.Instance.TemporalBonusOfflineC2Production = factorVal,
            (factorVal, factorTemp) => GameBuilderManager.Instance.UpdateResource2(EconomyManager.Instance.CalculateEnemyArmyRewardAtStage(UserManager.Instance.Stage) * factorVal, true, true, "Merchant"),
            (factorVal, factorTemp) => UserManager.Instance.ModifyLifePotionM((int)factorVal, "Merchant") 
        };
        #endregion Intenal Data



        /// <summary>
        /// Per-frame driver: offer timer, then bonus rebuild, then the timer event.
        /// </summary>
        private void Update()
        {
            if (_managerInitialized)
            {
                // Manage the time between new merchandise periods...
                if (_timeBetweenCooldown > EconomyManager.GlobalParameters.MerchantCooldownTime)            // NEW MERCHANDISE EVERY...
                {
                    // The timer goes back to zero even when the cap blocks the offer, so a full
                    // merchant still waits a whole cooldown before trying again.
                    _timeBetweenCooldown = 0.0f;
                    this.NotifyNewMerchandise();
                }
                else
                {
                    _timeBetweenCooldown += Time.deltaTime;
                }

                //Reset and multiplicative bonifications...
                this.ResetOfferingsBonifications();

                // Actions assign rather than add, so two timed rewards of one kind do not stack:
                // with the list [A 0.2, B 0.5] both for combo, B is applied first and A last,
                // leaving the combo bonus at 0.2.
                if (UserManager.Instance.TemporalOfferings.Count > 0)
                {
                    // Walking backwards keeps RemoveAt from shifting entries that are still to be
                    // visited.
                    for (var i = UserManager.Instance.TemporalOfferings.Count - 1; i > -1; i--)
                    {
                        var temporalOffering = UserManager.Instance.TemporalOfferings[i];

                        // An expired entry is dropped and is not applied in that frame.
                        if (temporalOffering.time <= 0.0f)
                        {
                            UserManager.Instance.TemporalOfferings.RemoveAt(i);
                        }
                        else
                        {
                            // The second argument is always 0 and every action ignores it; the
                            // stored val is what sets the bonus.
                            _offeringActions[temporalOffering.indexOffering](temporalOffering.val, 0.0f);

                            // Time counts down in real seconds, so a reward with 30 seconds lasts
                            // about 1800 frames at 60 frames per second.
                            temporalOffering.time -= Time.deltaTime;

                            // Writing the entry back means the list holds the lowered time.
                            UserManager.Instance.TemporalOfferings[i] = temporalOffering;
                        }
                    }
                }

                //Notify to who wants to update...
                this.NotifyUpdateOfferingTimer();
            }
        }
        #region Private Methods
        /// <summary>
        /// Resets only the bonuses that _offeringActions can set, including _temporalBonusCritic.
        /// </summary>
        private void ResetOfferingsBonifications()
        {
            _temporalBonusCritic = 0.0f;
            _temporalBonusOfflineProduction = 0.0f;
            _temporalBonusOfflineC2Production = 0.0f;
            _temporalBonusReward = 0.0f;
            _temporalBonusSwipeProduction = 0.0f;
            _temporalBonusCombo = 0.0f;
        }

        /// <summary>
        /// Cuts each timed reward by the offline seconds once and applies the survivors at once:
        /// 300 seconds left with 120 offline leaves 180 and is applied, while 400 offline removes
        /// it.
        /// </summary>
        private void SetOfferingsBonifications()
        {
            if (UserManager.Instance.TemporalOfferings.Count > 0)
            {
                // Reverse order so removals do not skip entries.
                for (var i = UserManager.Instance.TemporalOfferings.Count - 1; i > -1; i--)
                {
                    var temporalOffering = UserManager.Instance.TemporalOfferings[i];

                    temporalOffering.time -= _secondsOffline;

                    if (temporalOffering.time <= 0.0f)
                    {
                        UserManager.Instance.TemporalOfferings.RemoveAt(i);
                    }
                    else
                    {
                        UserManager.Instance.TemporalOfferings[i] = temporalOffering;

                        _offeringActions[temporalOffering.indexOffering](temporalOffering.val, 0.0f);
                    }
                }
            }
        }

        private void NotifyNewMerchandise()
        {
            // Three gates: a subscriber, fewer than _maxOffers counted offers, and fewer than
            // _maxOffers rows occupied on the merchant screen.
            if (OnNewMerchandise != null && _currentOffers < _maxOffers && BuilderMerchantScreenController.ScreenController.BuilderMerchantScreenView.MerchantOccupiedRowsList.Count < _maxOffers)
            {
                var offeringsCount = EconomyManager.Instance.DocOfferingsCount;
                var probabilityFactor = UnityEngine.Random.value;
                var randomDocOffering = default(DocOffering);

                //Revisar Cuantas ofertas temporales tengo  O ya estan ocupadas...
                var temporalOffers = 0;



                // Timed offerings already shown count toward the timed limit even before anyone
                // takes them.
                for (int i = 0; i < BuilderMerchantScreenController.ScreenController.BuilderMerchantScreenView.MerchantOccupiedRowsList.Count; i++)
                {
                    if (BuilderMerchantScreenController.ScreenController.BuilderMerchantScreenView.MerchantOccupiedRowsList[i].CurrentDocOfferingExtended.docOffering.Time > 0.0f)
                        temporalOffers++;
                }

                // Weighted pick by running sum: with chances 0.5, 0.3 and 0.2 and a random value
                // of 0.65, the sum reaches 0.8 at the second offering, which is chosen. If all
                // chances add up to less than the random value, no break happens and the last
                // offering read stays chosen.
                var accumulated = 0.0f;
                for (var i = 0; i < offeringsCount; ++i)
                {
                    randomDocOffering = EconomyManager.Instance.GetOfferings(i);

                    accumulated += randomDocOffering.Probability;

                    if (accumulated >= probabilityFactor)
                    {
                        // A timed offering is refused only when the timed offerings already
                        // running plus the timed rows on screen reach
                        // _maximumNumberTemporalOffers. After a refusal the loop carries on, and
                        // because the sum is already past the random value, the next offering in
                        // order is taken.
                        if (randomDocOffering.Time > 0.0f && UserManager.Instance.TemporalOfferings.Count + temporalOffers >= _maximumNumberTemporalOffers)
                        {
                            randomDocOffering = null;
                            continue;
                        }
                        
                        break;
                    }
                }

                // Reached when the last candidate past the random value was a refused timed one;
                // takes the first offering with no time, or the last offering if none qualifies,
                // and stays null only when there are no offerings.
                if (randomDocOffering == null)
                {
                    for (var i = 0; i < offeringsCount; ++i)
                    {
                        randomDocOffering = EconomyManager.Instance.GetOfferings(i);

                        if (randomDocOffering.Time <= 0.0f) break;
                    }
                }


                // Counted before the null check, so an attempt that ends with no offering still
                // takes a slot.
                _currentOffers++;

                if (randomDocOffering != null)
                {
                    // Wrapped so listeners receive the offering itself as the event sender.
                    DocOfferingExtended docOfferingExtended = new DocOfferingExtended(randomDocOffering);
                    OnNewMerchandise(docOfferingExtended, EventArgs.Empty);
                }
            }
        }

        private void NotifyUpdateOfferingTimer()
        {
            if (OnUpdateOfferingTimer != null)
                OnUpdateOfferingTimer(this, EventArgs.Empty);
        }

        private void NotifyConsumedMerchandise()
        {
            if (OnConsumedMerchandise != null)
                OnConsumedMerchandise(this, EventArgs.Empty);
        }
        #endregion
    }

    /// <summary>
    /// The constructor only stores the offering; strVal and val2XString start null.
    /// </summary>
    public class DocOfferingExtended
    {
        public DocOffering docOffering;
        public string strVal;
        public string val2XString;

        public DocOfferingExtended(DocOffering docOffering)
        {
            this.docOffering = docOffering;
        }
    }
}
