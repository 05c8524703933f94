/*
 * Shows one gem pack in the shop with its store price and any running gem deal. Configure stores
 * the DocShopGems, fills the labels and subscribes to the click and to EventManager's deal-change
 * event. While that pack's deal is active, Update redraws the deal countdown every frame.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;
using TaldeNor.UI;
using PluginsTemplate.Managers;
using ClashOfClickers.Documents;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
  public class ShopGemsRowControl : MonoBehaviour
  {
    [Header("Boton Pay")]
    [SerializeField] private CocButton _payButton;
    [Header("Contenido")]
    [SerializeField] private Text _numberGemsUnits;
    [SerializeField] private Text _priceGemsUnits;

    /// <summary>
    /// Set by Configure and read by every other method, including Update, so the row needs
    /// Configure before its first update.
    /// </summary>
    private DocShopGems docShopGems;

    [Header("Gem Offer Deal")]
    [SerializeField] private GameObject _gemDealRoot;
    [SerializeField] private Text _gemDealPercentText;
    [SerializeField] private Text _gemDealTimerText;


    public void Configure(DocShopGems docShopGems)
    {
      // Removing before adding keeps one click subscription per row when Configure runs again.
      _payButton.ControlInput.OnInputClickEvent -= OnPayButtonClick;
      _payButton.ControlInput.OnInputClickEvent += OnPayButtonClick;
      this.docShopGems = docShopGems;

      UpdateGemsQuantity();
      _priceGemsUnits.text = InAppsManager.Instance.GetPrice(InAppsManager.Instance.GetProductID(docShopGems.Id)) + " " + InAppsManager.Instance.GetProductCurrencySymbol(InAppsManager.Instance.GetProductID(docShopGems.Id));
      // A DealGemExtraGemsPercent of 0.25 prints as "+25%".
      _gemDealPercentText.text = "+" + (docShopGems.DealGemExtraGemsPercent * 100f).ToString("#") + "%";
      _gemDealRoot.SetActive(EventManager.Instance.IsGemDealGemActive[docShopGems.Id]);
      UpdateTimersDeal();

      // Add Listeners
      EventManager.Instance.OnGemDealGemEventChange -= OnGemDealGemEventChangeHandler;
      EventManager.Instance.OnGemDealGemEventChange += OnGemDealGemEventChangeHandler;
    }

    /// <summary>
    /// Redraws the timer every frame, but only while this pack's deal is active.
    /// </summary>
    void Update()
    {
      if (EventManager.Instance.IsGemDealGemActive[docShopGems.Id])
      {
        UpdateTimersDeal();
      }
    }

    private void OnPayButtonClick(IControlInput controlInput, PointerEventData eventData)
    {
      AudioManager.Instance.PlayAudio(Sounds.AudioUIButtonSelectMenu);
      PurchasesManager.Instance.TryPurchaseGems(docShopGems.Id);
    }

    /// <summary>
    /// Runs when a deal starts or ends. It toggles the deal panel and rewrites the quantity so the
    /// bonus appears or disappears.
    /// </summary>
    private void OnGemDealGemEventChangeHandler(object sender, System.EventArgs e)
    {
      _gemDealRoot.SetActive(EventManager.Instance.IsGemDealGemActive[docShopGems.Id]);
      UpdateGemsQuantity();
    }

    private void UpdateTimersDeal()
    {
      // Time left is the stored GemsExtraGemsNextEvent time plus DealGemDurationTime minutes,
      // minus now. With 10:00 and 90 minutes, at 10:15 the label reads "01:15:00".
      System.TimeSpan remain = UserManager.Instance.GemsExtraGemsNextEvent[docShopGems.Id].AddMinutes(
          EconomyManager.Instance.GetShopGems(docShopGems.Id).DealGemDurationTime) - TimeUtil.Instance.Now();
      _gemDealTimerText.text = ((int)remain.TotalHours).ToString("00")
                       + ":" + remain.Minutes.ToString("00")
                       + ":" + remain.Seconds.ToString("00");
    }

    private void UpdateGemsQuantity()
    {
      string gemDealTxt = string.Empty;
      if (EventManager.Instance.IsGemDealGemActive[docShopGems.Id])
      {
        // During a deal the bonus is Quantity times the extra percent, so 100 gems at 0.5 shows
        // "x100 +50".
        gemDealTxt = " +" + (docShopGems.Quantity * EconomyManager.Instance.GetShopGems(docShopGems.Id).DealGemExtraGemsPercent).ToString();
      }
      _numberGemsUnits.text = "x" + docShopGems.Quantity.ToString() + gemDealTxt;
    }
  }
}
