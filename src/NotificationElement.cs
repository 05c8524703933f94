using ClashOfClickers.Managers;
using ClashOfClickers.Pooling;
using TaldeNor.DesignPatterns;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pooled floating notification that rises, fades and scales at once, then returns itself to its
/// pool when all three tweens end or when the manager releases every notification.
/// </summary>
public class NotificationElement : MonoBehaviour
{
		#region Attributes
		// Distancia recorrida por el elemento
		[Header("Distancia recorrida por el elemento")]
		public float distance;
		
		//Tiempos del proceso de mostrar notificaciones
		[Header("Tiempo para movimiento")]
		public float standbyBeforeMovingTime;
		/// <summary>
		/// Each standby delay is added before its tween, so the three motions can start at
		/// different times.
		/// </summary>
		public float movingTime;
		[Header("Tiempo para transparencia")]
		public float standbyBeforeTransTime;
		public float transTime;
		[Header("Tiempo para escalado")]
		public float standbyBeforeScaleTime;
		public float scaleTime;

		// Número máximo de notificaciones creadas
		[Header("Notificaciones simulataneas")]
		public int maxNumberOfConcurrentNotifications;
		
		#endregion

		#region SerializeFields

		[Header("Referencias de UI")]
		[SerializeField]
		private Graphic _graphicParent;

		[SerializeField]
		private CanvasGroup _canvasGroup;

		[SerializeField]
		private Text _notificationTextElement;

		[SerializeField]
		private Image _notificationIconImage;

		[SerializeField]
		private Image _backgroundImage;

		#endregion

		#region Private attributes
		
		// Referencia al manager que invoca la creación y liberación de las notificaciones
		NotificationSpawnManager _notificationSpawnManager;

		// Referencia al pool al que corresponde el objeto
		private PoolObj _poolSelfReference;

		// Padre en el que se situa cuando está en pool para poder rescatarlo
		private Transform _restoreParent;

		// Número de tweens activos
		private int _remainActiveTweens;

		#endregion

		#region Public methods
		
		/// <summary>
		/// Construye el elemento notificación
		/// </summary>
		/// <param name="notificationSpawnManager">Notification spawn manager.</param>
		/// <param name="poolSelfReference">Pool self reference.</param>
		/// <param name="UIParent">UI parent.</param>
		/// <param name="iniPos">Ini position.</param>
		public void ConstructElementWithParameters(NotificationSpawnManager notificationSpawnManager, PoolObj poolSelfReference, Transform UIParent, Vector3 iniPos, string notificationText = "", Sprite notificationImageSprite = null, int collRarity = -1)
		{
			// The manager is stored before the listener calls because both use it.
			_notificationSpawnManager = notificationSpawnManager;

			// Se quita la suscripción a evento liberación de notificaciones
			RemoveListeners();

			// Volvemos a crear las suscripciones a eventos
			AddListeners();

			// The pool parent is saved before reparenting into the UI so ReleaseNotification can
			// put the element back.
			_restoreParent = transform.parent;
			_poolSelfReference = poolSelfReference;
			transform.SetParent(UIParent);
			transform.localPosition = iniPos;
			// Starts at zero scale so nothing shows before the scale tween begins.
			transform.localScale = Vector3.zero;
			_canvasGroup.alpha = 1f;


			// Reset de tweens activos
			_remainActiveTweens = 0;

			// Modificación de texto de la notificación
			if (_notificationTextElement != null)
			{
				_notificationTextElement.text = notificationText;
			}

			// Modificación del sprite
			if (_notificationIconImage != null 
                && notificationImageSprite != null)
			{
				_notificationIconImage.sprite = notificationImageSprite;
			}

			// Modificación del color del background
			if (collRarity != -1)
			{
				_backgroundImage.color = ItemsAssetsManager.Instance.GetItemBackgroundColor((ItemsAssetsManager.BackgroundColor)collRarity);
			}

			_poolSelfReference.Obj.SetActive(true);

			TweenForPosition(iniPos);
			TweenForTransparency();
			TweenForScale();

		}
		
		#endregion
		
		#region Private methods

		/// <summary>
		/// Tween para el movimiento posicional
		/// </summary>
		private void TweenForPosition(Vector3 iniPos)
		{
			// Se registra el tween
			_remainActiveTweens++;

			TweenManager.Instance.TryStopPositionCurve(_graphicParent);
			
			TweenManager.Instance.NewPositionCurve(
				_graphicParent,
				iniPos,
				iniPos + (Vector3.up * distance),
				movingTime,
				TweenManager.Easing.EaseOutCubic,
				standbyBeforeMovingTime,
				TweenManager.LoopMode.None,
				0f,
				false,
				false,
				CheckTweens);
		}

		/// <summary>
		/// Tween para el cambio de transparencia
		/// </summary>
		private void TweenForTransparency()
		{
			// Se registra el tween
			_remainActiveTweens++;

			TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_canvasGroup);
			
			TweenManager.Instance.NewCanvasGroupAlphaCurve(
				_canvasGroup,
				1f,
				0f,
				transTime,
				TweenManager.Easing.EaseOutQuad,
				standbyBeforeTransTime,
				TweenManager.LoopMode.None,
				0f,
				false,
				false,
				CheckTweens);
		}

		/// <summary>
		/// Tween para el escalado
		/// </summary>
		private void TweenForScale()
		{
			// Se registra el tween
			_remainActiveTweens++;

			TweenManager.Instance.TryStopScaleCurve(_graphicParent);
			
			TweenManager.Instance.NewScaleCurve(
				_graphicParent,
				Vector3.zero,
				Vector3.one,
				scaleTime,
				TweenManager.Easing.EaseOutElastic,
				standbyBeforeScaleTime,
				TweenManager.LoopMode.None,
				0f,
				false,
				false,
				CheckTweens);
		}

		/// <summary>
		/// Called once per finished tween; with three tweens the element is released on the third
		/// call.
		/// </summary>
		private void CheckTweens()
		{
			// Comprobación de tweens finalizados antes de liberar el pool
			_remainActiveTweens--;
			if (_remainActiveTweens < 1)
			{
				// Liberación de la notificación cuando todos los tweens han terminado
				ReleaseNotification();
			}
		}

		private void ReleaseNotification()
		{
			// Antes de liberar el pop cancelamos la subscripci n al evento de liberaci n a nivel global
			RemoveListeners();

			// Tweens still running are stopped so their callbacks cannot release the element again
			TweenManager.Instance.TryStopPositionCurve(_graphicParent);
			TweenManager.Instance.TryStopCanvasGroupAlphaCurve(_canvasGroup);
			TweenManager.Instance.TryStopScaleCurve(_graphicParent);

			transform.SetParent(_restoreParent);
			
			_notificationSpawnManager.ReleaseNotification(_poolSelfReference);
		}

		/// <summary>
		/// A adir suscripciones a eventos
		/// </summary>
		private void AddListeners()
		{
			_notificationSpawnManager.OnReleaseAllNotifications += ReleaseNotification;
		}

		/// <summary>
		/// Eliminar suscripciones a eventos
		/// </summary>
		private void RemoveListeners()
		{
			_notificationSpawnManager.OnReleaseAllNotifications -= ReleaseNotification;
		}
		#endregion
}
