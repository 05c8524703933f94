/*
 * Shows one gacha entry in the shop and turns its buttons into purchases. Configure must run
 * first: it stores the gacha index and its DocGacha, decides from the price whether the row is
 * free or paid, shows the matching area and hooks the click handlers. Refresh then re-reads
 * availability and affordability to set button states, price colours and the free cooldown timer.
 * Clicks recheck the same GachaManager conditions, push the gacha screen, and either open a
 * pre-buy popup or buy at once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
  public class ShopGachaRowControl : MonoBehaviour
  {
    [Header("General")]
    [SerializeField] Image _gachaBackgroundImage;
    [SerializeField] Image _gachaIconImage;
    [SerializeField] Text _gachaTitleText;
    [SerializeField] Text _gachaDescriptionText;

    [SerializeField] GameObject _gachaMultipleBonusGameObject;
    [SerializeField] Text _gachaMultipleBonusText;

    [Header("Free Content")]
    [SerializeField] GameObject _freeArea;
    [SerializeField] Text _freeReadyText;
    [SerializeField] Text _freeNextInText;
    [SerializeField] Text _freeNextInTimerText;
    [SerializeField] CocButton _freeCocButton;

    [Header("Pay Content")]
    [SerializeField] private GameObject _payArea;
    [SerializeField] private Text _pay1Text;
    [SerializeField] private CocButton _pay1CocButton;
    [SerializeField] private Image _pay1CurrencyIconImage;
    [SerializeField] private Text _pay1PriceText;
    [SerializeField] private Text _payMoreText;
    [SerializeField] private CocButton _payMoreCocButton;
    [SerializeField] private Image _payMoreIconImage;
    [SerializeField] private Text _payMorePriceText;

    [SerializeField] private GameObject _alertIcon;

    /// <summary>
    /// Not serialized, so it starts true on every instance and only the AskForBuyConfirmation
    /// property changes it; while true, HARD1 purchases go through the pre-buy popup instead of
    /// buying directly.
    /// </summary>
    private bool _askForBuyConfirmation = true;
    [SerializeField] private Color _availableBuyColor = Color.white;
    [SerializeField] private Color _notAvailableBuyColor = Color.red;

    /// <summary>
    /// Index and document of the shown gacha, both set by Configure and read by every other method,
    /// so Configure has to run before them.
    /// </summary>
    private int _gachaIndex;
    private DocGacha _docGacha;
    /// <summary>
    /// True when the gacha's price was zero or below at Configure time; it picks between the free
    /// and pay layouts and between the two branches of Refresh.
    /// </summary>
    private bool _free;
    /// <summary>
    /// Holds the running countdown so Refresh can stop it before starting another, keeping a single
    /// timer writing the label.
    /// </summary>
    private Coroutine _cooldownCoroutine;



    #region PROPERTIES

    public bool AskForBuyConfirmation
    {
      get { return _askForBuyConfirmation; }
      set { _askForBuyConfirmation = value; }
    }

    /// <summary>
    /// Exposes the row's buttons to other code; their click handlers are attached by Configure.
    /// </summary>
    public CocButton BuyFreeCocButton
    {
      get { return _freeCocButton; }
    }

    public CocButton BuyOneCocButton
    {
      get { return _pay1CocButton; }
    }

    public CocButton BuyMoreCocButton
    {
      get { return _payMoreCocButton; }
    }

    #endregion PROPERTIES



    /// <summary>
    /// Sets up the row for the gacha at gachaIndex. Each handler is removed before it is added, so
    /// configuring the same row again leaves one subscription per button.
    /// </summary>
    public void Configure(int gachaIndex)
    {
      _gachaIndex = gachaIndex;
      _docGacha = EconomyManager.Instance.GetGacha(gachaIndex);

      _gachaBackgroundImage.sprite = GachaManager.Instance.ShopBackgroundSprites[_docGacha.IconIndex];
      _gachaIconImage.sprite = GachaManager.Instance.StoneSprites[_docGacha.IconIndex];
      // A price of 0 or less makes the row free: the pay area is hidden and only the free button
      // gets a handler.
      _free = GachaManager.Instance.GetGachaPrice(gachaIndex) <= 0;
      _freeArea.SetActive(_free);
      _payArea.SetActive(!_free);

      if (_free)
      {
        _freeCocButton.ControlInput.OnInputClickEvent -= OnFreeButtonClick;
        _freeCocButton.ControlInput.OnInputClickEvent += OnFreeButtonClick;
      }
      else
      {
        _pay1CocButton.ControlInput.OnInputClickEvent -= OnBuyX1ButtonClick;
        _pay1CocButton.ControlInput.OnInputClickEvent += OnBuyX1ButtonClick;
        _pay1CurrencyIconImage.sprite = GachaManager.Instance.CurrencyIcons[_docGacha.Currency];

        CocInt cost = GachaManager.Instance.GetGachaPrice(gachaIndex);
        _pay1PriceText.text = cost == 0 ? TextsInGameData.Instance.SHOP_GACHA_FREE_LABEL : cost.ToPrettyString(2);

        // For HARD1 the price turns to the unavailable colour when the player cannot afford it,
        // while Refresh keeps the button clickable so the click can offer the more-gems popup.
        if (GachaManager.Instance.GetGachaCurrency(gachaIndex) == GachaManager.GachaCurrency.HARD1)
        {
          _pay1PriceText.color = GachaManager.Instance.CanBuyGacha(_gachaIndex) ? _availableBuyColor : _notAvailableBuyColor;
        }

        // Only gachas with Multiple above 1 get the bulk button; with Multiple 10 its label reads
        // "x10" and its price comes from GetGachaPriceMultiple. Otherwise the bulk label and
        // button are hidden.
        if (_docGacha.Multiple > 1)
        {
          _payMoreCocButton.ControlInput.OnInputClickEvent -= OnBuyMoreButtonClick;
          _payMoreCocButton.ControlInput.OnInputClickEvent += OnBuyMoreButtonClick;

          _payMoreText.text = "x" + _docGacha.Multiple;
          _payMoreIconImage.sprite = GachaManager.Instance.CurrencyIcons[_docGacha.Currency];
          _payMorePriceText.text = GachaManager.Instance.GetGachaPriceMultiple(gachaIndex).ToString();

          if (GachaManager.Instance.GetGachaCurrency(gachaIndex) == GachaManager.GachaCurrency.HARD1)
          {
            _payMorePriceText.color = GachaManager.Instance.CanBuyGacha(_gachaIndex, true) ? _availableBuyColor : _notAvailableBuyColor;
          }
        }
        else
        {
          _payMoreText.gameObject.SetActive(false);
          _payMoreCocButton.gameObject.SetActive(false);
        }
      }

      RefreshStaticInfo();
    }

    /// <summary>
    /// Rewrites the localized title, description and bonus label; Refresh calls it first, so these
    /// follow values such as the player's stage.
    /// </summary>
    public void RefreshStaticInfo()
    {
      _gachaTitleText.text = TextsInGameData.Instance.GetShopGachaName(_docGacha.LocName);

      // For the gacha whose AnalName is "Oro", the description is a format string filled with the
      // last reward's Count times the stage reward times 0.01; Count 50 and a stage reward of 2000
      // give 1000.
      if (_docGacha.AnalName.Equals("Oro"))
      {
        _gachaDescriptionText.text = string.Format(TextsInGameData.Instance.GetShopGachaDescription(_docGacha.LocDescription)
                                                         , (EconomyManager.Instance.GetGachaReward(_gachaIndex, EconomyManager.Instance.GetGachaRewardsCount(_gachaIndex) - 1).Count *
                                                            EconomyManager.Instance.GetRewardForStage(UserManager.Instance.Stage) * 0.01f).ToPrettyString(2));
      }
      else
      {
        _gachaDescriptionText.text = TextsInGameData.Instance.GetShopGachaDescription(_docGacha.LocDescription);
      }

      // A negative LocBonus means no bonus text, and the bonus object is hidden.
      if (_docGacha.LocBonus >= 0)
      {
        _gachaMultipleBonusGameObject.SetActive(true);
        _gachaMultipleBonusText.text = TextsInGameData.Instance.GetShopGachaBonus(_docGacha.LocBonus);
      }
      else
      {
        _gachaMultipleBonusGameObject.SetActive(false);
      }
    }

    /// <summary>
    /// Updates the states that change over time. On free rows the button is on only when the gacha
    /// is available and buyable; when it is not available, the ready text gives way to a countdown
    /// to GetGachaNextAvailableDate.
    /// </summary>
    public void Refresh()
    {
      RefreshStaticInfo();

      if (_free)
      {
        _freeCocButton.SetState((GachaManager.Instance.IsGachaAvailable(_gachaIndex) && GachaManager.Instance.CanBuyGacha(_gachaIndex)) ? CocButton.State.ON : CocButton.State.OFF);

        if (GachaManager.Instance.IsGachaAvailable(_gachaIndex))
        {
          _freeReadyText.gameObject.SetActive(true);
          _freeNextInText.gameObject.SetActive(false);
          _freeNextInTimerText.gameObject.SetActive(false);
        }
        else
        {
          _freeReadyText.gameObject.SetActive(false);
          _freeNextInText.gameObject.SetActive(true);
          _freeNextInTimerText.gameObject.SetActive(true);
          if (_cooldownCoroutine != null)
          {
            StopCoroutine(_cooldownCoroutine);
          }
          _cooldownCoroutine = StartCoroutine(CooldownCoroutine(GachaManager.Instance.GetGachaNextAvailableDate(_gachaIndex)));
        }
      }
      else
      {
        // HARD1 buttons depend only on availability, with affordability shown only through the
        // price colour; other currencies turn the button off when the player cannot pay and
        // rewrite the price text.
        if (GachaManager.Instance.GetGachaCurrency(_gachaIndex) == GachaManager.GachaCurrency.HARD1)
        {
          _pay1CocButton.SetState(GachaManager.Instance.IsGachaAvailable(_gachaIndex) ? CocButton.State.ON : CocButton.State.OFF);
          _pay1PriceText.color = GachaManager.Instance.CanBuyGacha(_gachaIndex) ? _availableBuyColor : _notAvailableBuyColor;
        }
        else
        {
          CocInt cost = GachaManager.Instance.GetGachaPrice(_gachaIndex);
          _pay1PriceText.text = cost == 0 ? TextsInGameData.Instance.SHOP_GACHA_FREE_LABEL : cost.ToPrettyString(2);
          _pay1CocButton.SetState((GachaManager.Instance.IsGachaAvailable(_gachaIndex) && GachaManager.Instance.CanBuyGacha(_gachaIndex)) ? CocButton.State.ON : CocButton.State.OFF);
        }

        // Same rules for the bulk button, with the multiple flag passed to CanBuyGacha.
        if (_docGacha.Multiple > 1)
        {
          if (GachaManager.Instance.GetGachaCurrency(_gachaIndex) == GachaManager.GachaCurrency.HARD1)
          {
            _payMoreCocButton.SetState(GachaManager.Instance.IsGachaAvailable(_gachaIndex) ? CocButton.State.ON : CocButton.State.OFF);
            _payMorePriceText.color = GachaManager.Instance.CanBuyGacha(_gachaIndex, true) ? _availableBuyColor : _notAvailableBuyColor;
          }
          else
          {
            _payMorePriceText.text = GachaManager.Instance.GetGachaPriceMultiple(_gachaIndex).ToPrettyString(2);
            _payMoreCocButton.SetState((GachaManager.Instance.IsGachaAvailable(_gachaIndex) && GachaManager.Instance.CanBuyGacha(_gachaIndex, true))
                                       ? CocButton.State.ON
                                       : CocButton.State.OFF);
          }
        }
      }
    }

    /// <summary>
    /// Updates the timer label once a second until nextAvailableDate passes, then calls Refresh so
    /// the row shows its new state.
    /// </summary>
    private IEnumerator CooldownCoroutine(System.DateTime nextAvailableDate)
    {
      while (nextAvailableDate > TimeUtil.Instance.Now())
      {
        System.TimeSpan timeSpan = nextAvailableDate - TimeUtil.Instance.Now() ;
        // Hours come from TotalHours, so they do not wrap at a day: 26 hours 5 minutes 3 seconds
        // reads "26:05:03".
        _freeNextInTimerText.text = ((int)timeSpan.TotalHours).ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
        yield return new WaitForSeconds(1.0f);
      }
      Refresh();
      yield return null;
    }

    /// <summary>
    /// Shows or hides the alert icon; the row never calls it itself, so the caller decides when the
    /// alert applies.
    /// </summary>
    public void EnableNotification(bool enabled)
    {
      _alertIcon.SetActive(enabled);
    }

    /// <summary>
    /// Free pulls skip the confirmation popup and do not record the last selected gacha; the gacha
    /// screen is pushed and buys at once.
    /// </summary>
    void OnFreeButtonClick(IControlInput controlInput, PointerEventData eventData)
    {
      if (GachaManager.Instance.IsGachaAvailable(_gachaIndex) && GachaManager.Instance.CanBuyGacha(_gachaIndex))
      {
        BuilderGachaScreenController builderGachaScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderGachaScreenController>();
        ScreenManager.Instance.ShowScreen(builderGachaScreenController, new ScreenManager.ShowParameters(63, 0.0f, 0.0f, true, ScreenManager.ShowMode.Push, 0.0f, null, null));
        builderGachaScreenController.BuyGachaAndShowAnimation(_gachaIndex);
      }
    }

    /// <summary>
    /// Affordability is checked before availability. An unaffordable HARD1 gacha opens the
    /// more-gems popup, while other currencies return with no feedback.
    /// </summary>
    void OnBuyX1ButtonClick(IControlInput controlInput, PointerEventData eventData)
    {
      if (GachaManager.Instance.CanBuyGacha(_gachaIndex) == false)
      {
        if (GachaManager.Instance.GetGachaCurrency(_gachaIndex) == GachaManager.GachaCurrency.HARD1)
        {
          PopupsScreenController.MoreGemsPopup.Show(show: true, animate: false);
        }
        return;
      }

      if (GachaManager.Instance.IsGachaAvailable(_gachaIndex))
      {
        // Records the choice on the shop main screen controller before the gacha screen opens.
        BuilderShopMainScreenController.ScreenController.LastSelectedGachaIndex = _gachaIndex;
        BuilderShopMainScreenController.ScreenController.LastSelectedGachaIsMultiple = false;

        BuilderGachaScreenController builderGachaScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderGachaScreenController>();
        ScreenManager.Instance.ShowScreen(builderGachaScreenController, new ScreenManager.ShowParameters(63, 0.0f, 0.0f, true, ScreenManager.ShowMode.Push, 0.0f, null, null));

        // Only HARD1 purchases ask for confirmation, and only while AskForBuyConfirmation is true;
        // false here marks a single pull.
        if (AskForBuyConfirmation && GachaManager.Instance.GetGachaCurrency(_gachaIndex) == GachaManager.GachaCurrency.HARD1)
        {
          builderGachaScreenController.ShowPrebuyPopup(_gachaIndex, false);
        }
        else
        {
          builderGachaScreenController.BuyGachaAndShowAnimation(_gachaIndex);
        }
      }
    }

    /// <summary>
    /// Mirrors OnBuyX1ButtonClick for the bulk pull, passing true as the multiple flag to the
    /// affordability check, the recorded selection and the popup or purchase call.
    /// </summary>
    void OnBuyMoreButtonClick(IControlInput controlInput, PointerEventData eventData)
    {
      if (GachaManager.Instance.CanBuyGacha(_gachaIndex, true) == false)
      {
        if (GachaManager.Instance.GetGachaCurrency(_gachaIndex) == GachaManager.GachaCurrency.HARD1)
        {
          PopupsScreenController.MoreGemsPopup.Show(show: true, animate: false);
        }
        return;
      }
      if (GachaManager.Instance.IsGachaAvailable(_gachaIndex))
      {
        BuilderShopMainScreenController.ScreenController.LastSelectedGachaIndex = _gachaIndex;
        BuilderShopMainScreenController.ScreenController.LastSelectedGachaIsMultiple = true;

        BuilderGachaScreenController builderGachaScreenController = ScreenManager.Instance.LoadAsyncOrGetScreen<BuilderGachaScreenController>();
        ScreenManager.Instance.ShowScreen(builderGachaScreenController, new ScreenManager.ShowParameters(63, 0.0f, 0.0f, true, ScreenManager.ShowMode.Push, 0.0f, null, null));

        if (AskForBuyConfirmation && GachaManager.Instance.GetGachaCurrency(_gachaIndex) == GachaManager.GachaCurrency.HARD1)
        {
          builderGachaScreenController.ShowPrebuyPopup(_gachaIndex, true);
        }
        else
        {
          builderGachaScreenController.BuyGachaAndShowAnimation(_gachaIndex, true);
        }
      }
    }
  }
}
