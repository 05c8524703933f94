using UnityEngine.UI;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using TaldeNor.DesignPatterns;
using ClashOfClickers.Managers;
using ClashOfClickers.UI;
namespace ClashOfClickers.UI
{
	/// <summary>
	/// Base for popups: a panel that fades and scales in over a dimmed background, and closes on a
	/// background tap when controls are active.
	/// </summary>
	public abstract class CocPopup : MonoBehaviour 
	{
		#region SerializedFields

		///<summary>
		///Propiedad donde se almacena si el popup est  mostrandose en pantalla o no
		///</summary>
		public bool IsShowing {get ;  protected set;}

		/// <summary>
		/// Panel principal de la ventana
		/// </summary>
		[SerializeField]
		protected Graphic _popupPanelGraphic;

		/// <summary>
		/// Fondo transparente gris de la venntana
		/// </summary>
		[SerializeField]
		protected Graphic _popupBackgroundGraphic;

		/// <summary>
		/// Control que cierra la ventana cuando se pulsa el background gris
		/// </summary>
		[SerializeField]
		protected ControlInput _backgroundControlInput;
		#endregion

		#region PrivateAttributes
		/// <summary>
		/// Componente que gestiona el alpha del panel principal
		/// </summary>
		protected CanvasGroup _popupPanelCanvasGroup;
		#endregion

		#region PublicAttributes

		//Variables para definir animaciones de transici n para popups, las cuales son modificables

		//Parametros para la muestra del popup
		[Header("SHOW PARAMETERS")]
		///<summary>
		///Alpha que alcanzar  el fondo gris cuando se muestra el popup
		///</summary>
		[SerializeField]
		protected float _showBlackBackgroundAlpha = 0.7f;

		///<summary>
		///Tiempo para aparecer el alpha de fondo gris en seconds
		///</summary>
		[SerializeField]
		protected float _showBlackBackgroundDuration = 0.3f;

		///<summary>
		///Suavidad del curva para aparecer el alpha de fondo gris 
		///</summary>
		[SerializeField]
		protected TweenManager.Easing _showBlackBackgroundEasing = TweenManager.Easing.EaseOutQuad;

		///<summary>
		///Tiempo para aparecer el panel principal de la ventana en secodns
		///</summary>
		[SerializeField]
		protected float _showPanelAlphaDuration = 0.3f;

		///<summary>
		///Suavidad del curva para aparecer el panel principal
		///</summary>
		[SerializeField]
		protected TweenManager.Easing _showPanelAlphaEasing = TweenManager.Easing.EaseOutQuad;

		///<summary>
		///Tiempo para aparecer (scalar) el panel principal
		///</summary>
		[SerializeField]
		protected float _showPanelScaleDuration = 1f;
		///<summary>
		///Suavidad del curva para aparecer (scalar) el panel principal
		///</summary>
		[SerializeField]
		protected TweenManager.Easing _showPanelScaleEasing = TweenManager.Easing.EaseOutElastic;

		//Parametros para ocultar el popup
		[Header("HIDE PARAMETERS")]
		///<summary>
		///Tiempo para ocultar el alpha de fondo gris en secodns
		///<summary>
		[SerializeField]
		protected float _hideBlackBackgroundDuration = 0.3f;
		///<summary>
		///Suavidad del curva para ocultar el alpha de fondo gris
		///</summary>
		[SerializeField]
		protected TweenManager.Easing _hideBlackBackgroundEasing = TweenManager.Easing.EaseOutQuad;

		///<summary>
		///Tiempo para ocultar el panel principal de la ventana
		///</summary>
		[SerializeField]
		protected float _hidePanelAlphaDuration = 0.4f;
		///<summary>
		///Suavidad del curva para ocultar el panel principal
		///</summary>
		[SerializeField]
		protected TweenManager.Easing _hidePanelAlphaEasing = TweenManager.Easing.EaseOutQuad;

		///<summary>
		///Tiempo para ocultar (scalar) el panel principal
		///</summary>
		[SerializeField]
		protected float _hidePanelScaleDuration = 0.5f;
		///<summary>
		///Suavidad del curva para ocultar (scalar) el panel principal
		///</summary>
		[SerializeField]
		protected TweenManager.Easing _hidePanelScaleEasing = TweenManager.Easing.EaseInCubic;
		#endregion
		
		#region UnityFunctions

		///<summary>
		///Despues de arrancar
		///</summary>
		void Awake()
		{
			if (_backgroundControlInput == null)
			{
			}
		}

		#endregion

		#region PublicMethods

		///<summary>
		///Cuando se construye el popup
		///</summary>
		public virtual void Init()
		{
			// Init must run before Show, because Show uses the CanvasGroup created here; calling
			// it twice would try to add a second CanvasGroup.
			IsShowing = false;

			// Desactivación de la ventana
			gameObject.SetActive(false);
			
			// Creación del CanvasGroup que controla la opacidad del popup
			_popupPanelCanvasGroup = _popupPanelGraphic.gameObject.AddComponent<CanvasGroup>();
		}

		///<summary>
		///Activar o no los inputs del popup
		///</summary>
		///<param name="isEnable">true si se quieren activar los controles y false en caso contrario</param>
		public virtual void OnControlsActivate(bool isEnable)
		{
			if (isEnable)
			{
				// Remove then add so enabling twice still leaves one handler and one tap closes
				// the popup only once.
				_backgroundControlInput.OnInputClickEvent -= OnBackgroundButtonClick;
				_backgroundControlInput.OnInputClickEvent += OnBackgroundButtonClick;
			}
			else
			{
				_backgroundControlInput.OnInputClickEvent -= OnBackgroundButtonClick;
			}
		}
		
		
		/// <summary>
		/// Widget que muestra el popup cuando su parámetro a true y oculta el popup cuando el parámetro está a false
		/// </summary>
		/// <param name="show">true si se quiere mostrar el popup y false en caso contrario</param>
		///<param name="animate">true si se quieren mostrar animaciones asociadas a la transcici n y false en caso contrario</param>
		///<param name="customData">objeto generico con informacion para utlizar por la ventana a mostrar</param>
		public virtual void Show(bool show = true, bool animate = true, object customData = null)
		{
			if (show)
			{
				// Activación de la ventana
				gameObject.SetActive(true);
				
				if (animate)
				{
					// Comprobación de si el fondo es transparente y gris a la vez y corrección del alpha
					if (_popupBackgroundGraphic != null)
					{
						// Each Stop call cancels an unfinished opposite transition on the same
						// target so two tweens never fight over it.
						TweenManager.Instance.TryStopColorCurve(_popupBackgroundGraphic);
						TweenManager.Instance.NewColorCurveAlpha(
							_popupBackgroundGraphic,
							0f,
							_showBlackBackgroundAlpha,
							_showBlackBackgroundDuration,
							_showBlackBackgroundEasing);
					}
					
					TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_popupPanelCanvasGroup);
					
					TweenManager.Instance.NewCanvasGroupAlphaCurve(
						_popupPanelCanvasGroup,
						0f,
						1f,
						_showPanelAlphaDuration,
						_showPanelAlphaEasing);
					
					TweenManager.Instance.TryStopScaleCurve(_popupPanelGraphic);
					
					TweenManager.Instance.NewScaleCurve(
						_popupPanelGraphic,
						Vector3.zero,
						Vector3.one,
						_showPanelScaleDuration,
						_showPanelScaleEasing);
				}
				else
				{
					// Sin transición se aplican directamente los valores finales de la muestra
					if (_popupBackgroundGraphic != null)
					{
						TweenManager.Instance.TryStopColorCurve(_popupBackgroundGraphic);
						Color backgroundColor = _popupBackgroundGraphic.color;
						backgroundColor.a = _showBlackBackgroundAlpha;
						_popupBackgroundGraphic.color = backgroundColor;
					}
					
					TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_popupPanelCanvasGroup);
					TweenManager.Instance.TryStopScaleCurve(_popupPanelGraphic);
					_popupPanelCanvasGroup.alpha = 1f;
					_popupPanelGraphic.transform.localScale = Vector3.one;
				}
			}
			else
			{
				if (animate)
				{
					// Ocultar el popup si se quiere realizar una transición
					if (_popupBackgroundGraphic != null)
					{
						TweenManager.Instance.TryStopColorCurve(_popupBackgroundGraphic);
						// All three hide tweens run at once; only the longest one deactivates the
						// object, so durations of 0.3, 0.4 and 0.5 deactivate when the 0.5 scale
						// tween ends. With equal durations more than one callback deactivates,
						// which does no harm.
						TweenManager.Instance.NewColorCurveAlpha(
							_popupBackgroundGraphic,
							_showBlackBackgroundAlpha,
							0f,
							_hideBlackBackgroundDuration,
							_hideBlackBackgroundEasing,
							0f,
							TweenManager.LoopMode.None,
							100000f,
							false,
							false,
							() =>
					{
								// Si se quiere realizar una transición se desactiva al acabar la misma
								if (_hideBlackBackgroundDuration >= _hidePanelScaleDuration && _hideBlackBackgroundDuration >= _hidePanelAlphaDuration)
								{
									gameObject.SetActive(false);
								}   
					});
					}
					
					TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_popupPanelCanvasGroup);
					// Both panel tweens are stopped before either is started, so neither new tween
					// is cancelled by the other's stop.
					TweenManager.Instance.TryStopScaleCurve(_popupPanelGraphic);
					
					TweenManager.Instance.NewCanvasGroupAlphaCurve(
						_popupPanelCanvasGroup,
						1f,
						0f,
						_hidePanelAlphaDuration,
						_hidePanelAlphaEasing,
						0f,
						TweenManager.LoopMode.None,
						100000f,
						false,
						false,
						() =>
				{
                    // Si se quiere realizar una transición se desactiva al acabar la misma
                    if (_hidePanelAlphaDuration >= _hidePanelScaleDuration && _hidePanelAlphaDuration >= _hideBlackBackgroundDuration)
                    {
                        gameObject.SetActive(false);
                    }   
				});
					
					TweenManager.Instance.NewScaleCurve(
						_popupPanelGraphic,
						Vector3.one,
						Vector3.zero,
						_hidePanelScaleDuration,
						_hidePanelScaleEasing,
						0f,
						TweenManager.LoopMode.None,
						100000f,
						false,
						false,
						() =>
                {
                    // Si se quiere realizar una transición se desactiva al acabar la misma
                    if (_hidePanelScaleDuration >= _hidePanelAlphaDuration && _hidePanelScaleDuration >= _hideBlackBackgroundDuration)
                    {
                        gameObject.SetActive(false);
                    }   
				});
				}
				else
				{
					// Ocultar el popup si no se quiere realizar una transición
					gameObject.SetActive(false);
				}
			}
			
			// IsShowing changes at once, even while a hide animation is still running.
			IsShowing = show;
		}
		#endregion

		#region PrivateMethods

		///<summary>
		///Cuando se hace click en el fondo gris
		///</summary>            
		private void OnBackgroundButtonClick(IControlInput controlInput, PointerEventData eventData)
		{
			// Cerrar la ventana de la Tarjeta
			Show(false);
		}

		#endregion
	
	}
}
