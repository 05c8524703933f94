using ClashOfClickers.Managers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using static ClashOfClickers.Documents.User;
using System;

namespace ClashOfClickers.UI
{
	/// <summary>
	/// One row of the upgrade list, identified by its index; it shows level, output per second,
	/// perk icons and a buy or evolve button, and forwards clicks to actions supplied by the owner.
	/// </summary>
	public class UpgradeRowControl : MonoBehaviour 
	{

#region Serialized fields

		[SerializeField]
		private Image _upgradeIconImage;

		[SerializeField]
		private Text _upgradeLevelText;

		[SerializeField]
		private Text _upgradeNameText;

		[SerializeField]
		private Text _upgradeRatioText;

		[SerializeField]
		private Image[] _upgradePerksIconImageList;

		[SerializeField]
		private Image[] _upgradePerksIconBlackBGList;

		[SerializeField]
		private Text[] _upgradePerksIconTextList;

		[SerializeField]
		private ControlInput _upgradeInfoButtonControlInput;

		[Header("Boton de compra")]

		[SerializeField]
		private ControlInput _upgradeBuyControlInput;

		[SerializeField]
		private Button _upgradeBuyButton;

		[SerializeField]
		private Image _upgradeBuyButtonImage;

		[SerializeField]
		private Sprite _upgradeBuyButtonLevelUpSprite;

		[SerializeField]
		private Sprite _upgradeBuyButtonEvolveSprite;

		[SerializeField]
		private GameObject _upgradeBuyButtonDisabledMask;

		[SerializeField]
		private Text _upgradeBuyCostC1;

		[SerializeField]
		private Image _iconC1;

		[SerializeField]
		private Text _upgradeBuyRatio;

		[SerializeField]
		private Color _upgradeCostNormalColor;

		[SerializeField]
		private Color _upgradeCostNotEnoughResourceColor;

		[SerializeField]
		private Text _upgradeEvolveText;

		//Notificaciones

		[Header("Notificacion de aparacion")]

		[SerializeField]
		private Image _upgradeNotificationImage;

#endregion

#region Private attributes

		//Indice sobre el que se dibuja la fila
		private int _upgradeIndex;

		//Acci n a realizar con el evento de lvl_up
		private Action<int> OnLevelUpButtonClickAction;

		//Acci n a realizar con el evento de info
		private Action<int> OnInfoButtonClickAction;

		private bool _infoButtonEnabled = true;

#endregion

#region Public properties

		public int UpgradeIndex
		{
			get { return _upgradeIndex;}
		}

		public ControlInput UpgradeBuyControlInput
		{
			get { return _upgradeBuyControlInput;}
		}
#endregion

#region Public methods

		/// <summary>
		/// Configuraciones inciales
		/// </summary>
		/// <param name="index">Indice sobre el que se dibuja la fila.</param>
		/// <param name="icon">Icono para mostrar.</param>
		/// <param name="onBuyButtonClickAction">Acci n a realizar con el evento de lvl_up</param>
		/// <param name="onInfoButtonClickAction">Acci n a realizar con el evento de info</param>
		/// <param name="scrollRect">Scroll del padre inmediato que aloja las filas de los objetos padgeables para poder deslizar sobre estos</param>
		public void ConfigUpgradeRow(int index, Sprite icon, Sprite[] perksIcons, 
			Action<int> onBuyButtonClickAction, Action<int> onInfoButtonClickAction, 
			ScrollRect scrollRect)
		{
			// Can be called again on a reused row, so every field it touches is overwritten rather
			// than added to.
			_upgradeEvolveText.text = TextsInGameData.Instance.UPGRADE_ORBS_EVOLVE;
			_upgradeIndex = index;
			_upgradeIconImage.sprite = icon;
			OnLevelUpButtonClickAction = onBuyButtonClickAction;
			OnInfoButtonClickAction = onInfoButtonClickAction;
			_upgradeNameText.text = TextsInGameData.Instance.GetUpgradeOrbsUpgradeName(_upgradeIndex);

			// Loops over the serialized perk images, so perksIcons must hold at least that many
			// sprites or this throws.
			for (int i = 0; i < _upgradePerksIconImageList.Length; i++) 
			{
				_upgradePerksIconImageList[i].overrideSprite = perksIcons[i];
			}

			_upgradeBuyControlInput.ScrollRect = scrollRect;
			// Removing before adding keeps exactly one subscription when the row is configured
			// more than once, so a single tap never fires the handler twice.
			_upgradeBuyControlInput.OnInputClickEvent -= OnLevelUpButtonClick;
			_upgradeBuyControlInput.OnInputClickEvent += OnLevelUpButtonClick;

			// Giving the buttons the parent ScrollRect lets a drag that starts on a button still
			// scroll the list.
			_upgradeInfoButtonControlInput.ScrollRect = scrollRect;
			_upgradeInfoButtonControlInput.OnInputClickEvent -= OnInfoButtonClick;
			_upgradeInfoButtonControlInput.OnInputClickEvent += OnInfoButtonClick;

			// The index must be valid for DataUpgradeResourcesList; a null entry leaves the
			// dynamic texts as they were.
			DataSingleUpgradeResources dataUpgradeResources = UserManager.Instance.UpgradeResources.DataUpgradeResourcesList[index];
			if (dataUpgradeResources != null)
			{
				UpdateDynamicInfo(dataUpgradeResources);
				if (dataUpgradeResources.Level > 0)
				{
					//Para que no aparezca notificaci n de joya disponible
					ActivateNotification(false);
				}
			}
		}

		/// <summary>
		/// Actualizar info de la fila
		/// </summary>
		/// <param name="upgradeInfo">Informaci n del objeto padgeable.</param>
		public void UpdateDynamicInfo(DataSingleUpgradeResources upgradeInfo)
		{
			// The three top lines refresh on every update; the level is shown as the level label,
			// a space and the number.
			_upgradeNameText.text = TextsInGameData.Instance.GetUpgradeOrbsUpgradeName(_upgradeIndex);
			_upgradeLevelText.text = TextsInGameData.Instance.UPGRADE_ORBS_LEVEL + " " + upgradeInfo.Level.ToString();
			_upgradeRatioText.text = EconomyManager.Instance.GetUpgradeGenerationCurrentLevel(_upgradeIndex, true).ToPrettyString(2) + "/s";

			//Orbes
			if (upgradeInfo.Level == 0)
			{
				//Aparici n de la notificaci n
				ActivateNotification(EconomyManager.Instance.CanBuyUpgradeLevelUp(EconomyManager.Instance.GetUpgradeLevelUpCost(upgradeInfo.Index, true)));

				for (int i = 0; i < _upgradePerksIconImageList.Length; i++) 
				{
					_upgradePerksIconImageList[i].gameObject.SetActive(false);
				}
			}
			//Stats
			else
			{
				//Desactivar la notificaci n
				ActivateNotification( false );

				//Mostrar los iconos
				for (int i = 0; i < _upgradePerksIconImageList.Length; i++) 
				{
					// Perk icons 0 through PerksLevel are shown, so PerksLevel 2 shows three icons
					// and hides the rest.
					if (i <= upgradeInfo.PerksLevel)
					{
						_upgradePerksIconImageList[i].gameObject.SetActive(true);

						//Mostramos el nivel del proximo evolve si es el ultimo icono conseguido
						if (i == upgradeInfo.PerksLevel)
						{
							_upgradePerksIconBlackBGList[i].enabled = true;
							_upgradePerksIconTextList[i].text = TextsInGameData.Instance.UPGRADE_ORBS_LEVEL + "\n" + EconomyManager.Instance.GetRequiredUpgradeLevelForNextEvolve(_upgradeIndex).ToString();
						}
						else
						{
							_upgradePerksIconBlackBGList[i].enabled = false;
							_upgradePerksIconTextList[i].text = string.Empty;
						}
					}
					else
					{
						_upgradePerksIconImageList[i].gameObject.SetActive(false);
					}
				}
			}

			UpdateBuyButton(upgradeInfo);

		}

		/// <summary>
		/// Actualizar los valores de la columna de compra
		/// </summary>
		/// <param name="upgradeInfo">Upgrade info.</param>
		public void UpdateBuyButton(DataSingleUpgradeResources upgradeInfo)
		{
			ColorBlock colors = _upgradeBuyButton.colors;
			// Whether the next purchase is an evolve decides which text, cost, sprite and
			// affordability check apply below.
			bool isNextBuyAnEvolve = EconomyManager.Instance.IsNextUpgradeBuyEvolve(_upgradeIndex);
			_upgradeBuyRatio.gameObject.SetActive(!isNextBuyAnEvolve);
			_upgradeEvolveText.gameObject.SetActive(isNextBuyAnEvolve);

			if (isNextBuyAnEvolve)
			{
				//Evolve
				_upgradeBuyCostC1.text = EconomyManager.Instance.GetUpgradeEvolveCost(_upgradeIndex, true).ToPrettyString(2);
			}
			else
			{
				//Level Up
				_upgradeBuyCostC1.text = EconomyManager.Instance.GetUpgradeLevelUpCost(upgradeInfo.Index, true).Cost1.ToPrettyString(2);
				// The shown gain is next-level output minus current output, for example 15/s minus
				// 10/s shown as "+5/s".
				CocInt difGenerator = EconomyManager.Instance.GetUpgradeGenerationNextLevel(upgradeInfo.Index, true) - EconomyManager.Instance.GetUpgradeGenerationCurrentLevel(upgradeInfo.Index, true);
				_upgradeBuyRatio.text = "+" + difGenerator.ToPrettyString(2) + "/s";
			}

			bool canBuy = isNextBuyAnEvolve ? 
							EconomyManager.Instance.CanBuyUpgradeEvolve(EconomyManager.Instance.GetUpgradeEvolveCost(_upgradeIndex, true)) 
							: EconomyManager.Instance.CanBuyUpgradeLevelUp(EconomyManager.Instance.GetUpgradeLevelUpCost(_upgradeIndex, true));

			//Pujar l scala cuando se habilita el bot n
			if (canBuy != _upgradeBuyButton.interactable && canBuy == true)
			{
				TweenManager.Instance.TryStopScaleCurve(_upgradeBuyButtonImage);
				TweenManager.Instance.NewScaleCurve(
					_upgradeBuyButtonImage,
					Vector3.one * 1.2f,
					Vector3.one,
					0.5f,
					TweenManager.Easing.EaseOutElastic,
					0f);
			}
			
			_upgradeBuyButton.interactable = canBuy;

			_upgradeBuyButtonImage.sprite = isNextBuyAnEvolve ? _upgradeBuyButtonEvolveSprite : _upgradeBuyButtonLevelUpSprite;
			_upgradeBuyButtonDisabledMask.SetActive(!canBuy);

			// Computed from the level-up cost even for an evolve, but only read when the next buy
			// is not an evolve.
			bool isLevelUpPossibleWithC1 = EconomyManager.Instance.WhichResourceCanBuyUpgradeLevelUp(EconomyManager.Instance.GetUpgradeLevelUpCost(_upgradeIndex, true));
			_upgradeBuyCostC1.color = ((isNextBuyAnEvolve && canBuy) || (!isNextBuyAnEvolve && isLevelUpPossibleWithC1))?
										_upgradeCostNormalColor : _upgradeCostNotEnoughResourceColor;
		}

		/// <summary>
		/// Activar o no la notificaci n
		/// </summary>
		/// <param name="activate">Booleano de si activar la notificaci n o no.</param>
		public void ActivateNotification(bool activate)
		{
			_upgradeNotificationImage.enabled = activate;
		}

		/// <summary>
		/// Activa o no el bot n de informaci n al hacer click en el icono del Upgrade
		/// </summary>
		/// <param name="enable">If set to <c>true</c> activate.</param>
		public void EnableInfoButton(bool enable)
		{
			_infoButtonEnabled = enable;
		}

		/// <summary>
		/// Ejecuta la animaci n de efecto buy exitosa
		/// </summary>
		public void RunBuySuccessFX()
		{
			TweenManager.Instance.TryStopScaleCurve(_upgradeIconImage);
			_upgradeIconImage.rectTransform.localScale = Vector3.one;
			TweenManager.Instance.NewScaleCurve(_upgradeIconImage,
				Vector3.one * 1.3f,
				Vector3.one,
				duration:       0.3f,
				easingName:     TweenManager.Easing.EaseOutBounce,
				standbyTime:    0f);
		}
#endregion

#region Private methods

		/// <summary>
		/// Handler del bot n de compra de la fila
		/// </summary>
		/// <param name="controlInput">Componente que controla el input del bot n pulsado.</param>
		/// <param name="eventData">Informaci n del evento del bot n pulsado.</param>
		private void OnLevelUpButtonClick(IControlInput controlInput, PointerEventData eventData)
		{
			OnLevelUpButtonClickAction(_upgradeIndex);
		}

		/// <summary>
		/// Handler del bot n de info de la fila
		/// </summary>
		/// <param name="controlInput">Componente que controla el input del bot n pulsado.</param>
		/// <param name="eventData">Informaci n del evento del bot n pulsado.</param>
		private void OnInfoButtonClick(IControlInput controlInput, PointerEventData eventData)
		{
			if (_infoButtonEnabled)
			{
				OnInfoButtonClickAction(_upgradeIndex);
			}
		}
#endregion
	}
}
