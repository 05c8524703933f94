using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TaldeNor.UI;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
    /// <summary>
    /// Controla toda la pantalla de los botones del builder HUD y sus menus
    /// </summary>
    public class BuilderHUDMenuScreenController : ScreenController
    {
        /// <summary>
        /// Raised only when a close also releases the HUD input, so switching straight from one
        /// panel to another never fires it.
        /// </summary>
        public delegate void MenuClosedEventHandler();
        public event MenuClosedEventHandler OnMenuClosed;

        /// <summary> La referencia a la view </summary>
        private BuilderHUDMenuScreenView _builderHUDMenuScreenView;

        /// <summary> Transión de entrada a los menus </summary>
        private ScreenTransitionVertical _transitionIn;

        /// <summary> Transición de salida de los menus </summary>
        private ScreenTransitionVertical _transitionOut;

        /// <summary> Tiempo de todas las transiciones de los menus </summary>
        private float _transitionTime;

        /// <summary> El canal del menu que esta abierto </summary>
        private int _openedMenuChannel;

        #region External properties
        /// <summary> El nombre de la escena asociada al screen controller </summary>
        public override string SceneName { get { return "SCR_BuilderHUDMenu"; } }

        /// <summary> Mantenimiento que da el screen manager a esta pantalla. Posible hint que puede tomar el screen manager para instanciar o destruir los screens. </summary>
        public override ScreenManager.PersistenceHint Persistence { get { return ScreenManager.PersistenceHint.KeepAlways; } }

        /// <summary> Referencia solo de acceso a este screen controller </summary>
        public static BuilderHUDMenuScreenController ScreenController
        {
            // Looked up through the screen manager on every access rather than cached, so it
            // reflects whichever instance the manager currently holds.
            get { return Singleton<ScreenManager>.Instance.GetScreen<BuilderHUDMenuScreenController>(); }
        }

        /// <summary> Control input del boton de las mejoraes </summary>
        public ControlInput UpgradesControlInput
        {
            get { return _builderHUDMenuScreenView.ButtonUpgradesControlInput; }
        }

        /// <summary> Control input del boton del ship </summary>
        public ControlInput ShipControlInput
        {
            get { return _builderHUDMenuScreenView.ButtonShipControlInput; }
        }
        #endregion

        /// <summary>
        /// Referenciamos la view y creamos las transiciones de los menus
        /// </summary>
        public override void OnScreenLoaded()
        {
            base.OnScreenLoaded();

            // Referencia a la view
            _builderHUDMenuScreenView = _screenView as BuilderHUDMenuScreenView;

            // Creamos todos los componentes necesarios para los menus
            _transitionIn = new ScreenTransitionVertical(-Screen.height);
            // Both transitions slide by one full screen height downwards; the height is read once
            // at load, so a later resolution change keeps the old distance.
            _transitionOut = new ScreenTransitionVertical(-Screen.height);
            // A zero transition time makes every panel open and close without a visible slide.
            _transitionTime = 0.0f;
            // Channel 0 means no panel is open; IsMenuOpen and the button colours rely on this.
            _openedMenuChannel = 0;
        }

        public override void OnScreenClose()
        {
        }

        public override void OnScreenDestroy()
        {
        }

        public override void OnScreenActivate()
        {
            // Inicializamos la view
            _builderHUDMenuScreenView.Init();

            // Ponemos el texto de bloqueo invisible
            var lockTextColor = _builderHUDMenuScreenView.LockText.color;
            // The lock notice starts fully transparent and only ShowLockedText makes it visible.
            lockTextColor.a = 0f;
            _builderHUDMenuScreenView.LockText.color = lockTextColor;

            // Si estamos en el ultimo tutorial no enseñamos los botones
            if (UserManager.Instance.AllowBuilderMenu[6] && !UserManager.Instance.GiveReward)
            {
                // Snapping the bar to its hidden position first makes the following animated show
                // start from off-screen.
                ShowButtons(false, false);
                // Slides the bar in after a one second delay.
                ShowButtons(true, true, 1f);
            }
        }

        public override void OnScreenDeactivate()
        {
            // Detenemos cualquier corutina y icono que tuviera ese menú
            StopCoroutine("ShowLockedText");
            // Stopping the coroutine alone could leave the notice half faded, so its alpha is
            // forced back to zero.
            var lockTextColor = _builderHUDMenuScreenView.LockText.color;
            lockTextColor.a = 0f;
            _builderHUDMenuScreenView.LockText.color = lockTextColor;

            // Forgets the open panel without closing it through the screen manager, so the next
            // activation starts with no button selected.
            _openedMenuChannel = 0;
        }

        public override void OnControlsActivate(bool isEnable)
        {
            base.OnControlsActivate(isEnable);

            if (isEnable)
            {
                // Nos subscribimos en los botones
                _builderHUDMenuScreenView.ButtonPrestigeControlInput.OnInputClickEvent -= OnButtonPrestigeClick;
                // Removing before adding keeps each handler registered once even if controls are
                // enabled twice in a row.
                _builderHUDMenuScreenView.ButtonPrestigeControlInput.OnInputClickEvent += OnButtonPrestigeClick;
                _builderHUDMenuScreenView.ButtonUpgradesControlInput.OnInputClickEvent -= OnButtonUpgradesClick;
                _builderHUDMenuScreenView.ButtonUpgradesControlInput.OnInputClickEvent += OnButtonUpgradesClick;
                _builderHUDMenuScreenView.ButtonShipControlInput.OnInputClickEvent -= OnButtonShipClick;
                _builderHUDMenuScreenView.ButtonShipControlInput.OnInputClickEvent += OnButtonShipClick;
                _builderHUDMenuScreenView.ButtonHeroesControlInput.OnInputClickEvent -= OnButtonHeroesClick;
                _builderHUDMenuScreenView.ButtonHeroesControlInput.OnInputClickEvent += OnButtonHeroesClick;
                _builderHUDMenuScreenView.ButtonShopControlInput.OnInputClickEvent -= OnButtonShopClick;
                _builderHUDMenuScreenView.ButtonShopControlInput.OnInputClickEvent += OnButtonShopClick;

				// Suscribirse a eventos de notificaciones
				GameBuilderManager.Instance.OnAllowBuilderMenu -= OnAllowBuilderMenuHandler;
				// Lock and badge changes are only followed while controls are enabled; changes
				// made while disabled show up on the next Init.
				GameBuilderManager.Instance.OnAllowBuilderMenu += OnAllowBuilderMenuHandler;
				GameBuilderManager.Instance.OnNotificationBuilderMenu -= OnNotificationBuilderMenuHandler;
				GameBuilderManager.Instance.OnNotificationBuilderMenu += OnNotificationBuilderMenuHandler;
            }
            else
            {
                // Nos desubscribimos de los botones
                _builderHUDMenuScreenView.ButtonPrestigeControlInput.OnInputClickEvent -= OnButtonPrestigeClick;
                _builderHUDMenuScreenView.ButtonUpgradesControlInput.OnInputClickEvent -= OnButtonUpgradesClick;
                _builderHUDMenuScreenView.ButtonShipControlInput.OnInputClickEvent -= OnButtonShipClick;
                _builderHUDMenuScreenView.ButtonHeroesControlInput.OnInputClickEvent -= OnButtonHeroesClick;
                _builderHUDMenuScreenView.ButtonShopControlInput.OnInputClickEvent -= OnButtonShopClick;

				// Desubscribirse a eventos de notificaciones
				GameBuilderManager.Instance.OnAllowBuilderMenu -= OnAllowBuilderMenuHandler;
				GameBuilderManager.Instance.OnNotificationBuilderMenu -= OnNotificationBuilderMenuHandler;
            }
        }

        /// <summary>
        /// Cierra el menú que este abierto
        /// </summary>
        public void CloseOpenMenu(bool deactivateBackground = true)
        {
            // Nos aseguramos de cerrar la skill tree por si acaso
            BuilderSkillTreeScreenController.ScreenController.CloseSkillTree();
            
            // Closing is skipped while the screen manager is mid-transition or loading, but the
            // button colours below are still refreshed.
            if (IsMenuOpen() && !Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState())
            {
                // Si es el menu de la tienda notificamos el cierre de la página
                if (_openedMenuChannel == (int)ScreenManager.Channel.BuilderPanelShop)
                    GameBuilderManager.Instance.NotifyOnCloseShopPage(((BuilderShopMainScreenView)BuilderShopMainScreenController.ScreenController.View).CurrentShopPage);
                if(_openedMenuChannel == (int)ScreenManager.Channel.BuilderPanelUpgrades)
                    GameBuilderManager.Instance.NotifyOnCloseUpgrades();

                // Si había un menú abierto lo cerramos
                Singleton<ScreenManager>.Instance.CloseAllScreens(_openedMenuChannel, true, _transitionOut, _transitionTime);
                // Cleared right after the close request so IsMenuOpen is false even while the
                // slide-out is still running.
                _openedMenuChannel = 0;

                // Desactivamos el input de la pantalla del panel de mejoras
                if (deactivateBackground)
                {
                    // Input on the HUD behind is only released when no other panel is about to
                    // open in its place.
                    Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>().BlockInput(false);
                    NotifyMenuClosed();
                }

                // Guardamos la partida
                UserManager.Instance.SavePlayerData();
            }

            // Cambiamos el color del boton seleccionado
            UpdateButtonsColor();
        }

        /// <summary>
        /// Devuelve si hay algún menú abierto
        /// </summary>
        public bool IsMenuOpen()
        {
            // Relies on no panel channel being 0.
            return _openedMenuChannel != 0;
        }

        /// <summary>
        /// Muestra o esconde los botones del builder HUD
        /// </summary>
        public void ShowButtons(bool show, bool animate, float delay = 0f)
        {
            _builderHUDMenuScreenView.ShowButtons(show, animate, delay);
        }

        /// <summary>
        /// Abre el menu de prestigio. Cierra el menu que ya estuviera abierto
        /// </summary>
        public void OpenPrestigeMenu(bool closeIfOpen = false)
        {
            // Si no esta bloqueado el boton y no estamos en transición abrimos el panel
            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Prestige] && !Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState())
            {
                // closeIfOpen true, as the buttons pass, makes a second press on the same button
                // close the panel.
                ShowNewMenuOrClose<BuilderPanelPrestigeScreenController>((int)ScreenManager.Channel.BuilderPanelPrestige, closeIfOpen);
            }
            else if(!UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Prestige] && !UserManager.Instance.TutorialProgress.CompletedFreeTutorials[3])
            {
                // Si está bloqueado sacamos un letrero que lo indica
                StopCoroutine("ShowLockedText");
                // Restarting instead of stacking gives each press a fresh two second fade.
                StartCoroutine("ShowLockedText");
            }
        }

        /// <summary>
        /// Abre el menu de mejoras. Cierra el menu que ya estuviera abierto
        /// </summary>
        public void OpenUpgradesMenu(bool closeIfOpen = false)
        {
            // Si no esta bloqueado el boton y no estamos en transición abrimos el panel
            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Upgrades] && !Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState())
            {
                ShowNewMenuOrClose<BuilderPanelUpgradesScreenController>((int)ScreenManager.Channel.BuilderPanelUpgrades, closeIfOpen);
            }
        }

        /// <summary>
        /// Abre el menu del ship. Cierra el menu que ya estuviera abierto
        /// </summary>
        public void OpenShipMenu(bool closeIfOpen = false)
        {
            // Si no esta bloqueado el boton y no estamos en transición abrimos el panel
            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Ship] && !Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState())
            {
                ShowNewMenuOrClose<BuilderShipUpgradesScreenController>((int)ScreenManager.Channel.BuilderShipUpgrades, closeIfOpen);
            }
        }

        /// <summary>
        /// Abre el menu de heroes. Cierra el menu que ya estuviera abierto
        /// </summary>
        public void OpenHeroesMenu(bool closeIfOpen = false)
        {
            // Si no esta bloqueado el boton y no estamos en transición abrimos el panel
            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Heroes] && !Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState())
            {
                ShowNewMenuOrClose<BuilderPanelHeroesScreenController>((int)ScreenManager.Channel.BuilderPanelHeroes, closeIfOpen);
            }
        }

        /// <summary>
        /// Abre el menu de shop. Cierra el menu que ya estuviera abierto
        /// </summary>
        public void OpenShopMenu(bool closeIfOpen = false)
        {
            // Si no esta bloqueado el boton y no estamos en transición abrimos el panel
            if (UserManager.Instance.AllowBuilderMenu[(int)UserManager.BuilderButtonType.Shop] && !Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState())
            {
                ShowNewMenuOrClose<BuilderShopMainScreenController>((int)ScreenManager.Channel.BuilderPanelShop, closeIfOpen);
            }
        }

		/// <summary>
		/// Callback del boton de prestigios. Abre el panel de dicho menú
		/// </summary>
		private void OnButtonPrestigeClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Passing true makes the button act as a toggle for its own panel.
            OpenPrestigeMenu(true);

        }

        /// <summary>
        /// Callback del boton de mejoras. Abre el panel de dicho menú
        /// </summary>
        private void OnButtonUpgradesClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            OpenUpgradesMenu(true);
        }

        /// <summary>
        /// Callback del boton del ship. Abre el menu del ship
        /// </summary>
        private void OnButtonShipClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
        {
            OpenShipMenu(true);
        }
		
		/// <summary>
		/// Callback del botón de héroes
		/// </summary>
		private void OnButtonHeroesClick(IControlInput input, UnityEngine.EventSystems.PointerEventData eventData)
		{
			OpenHeroesMenu (true);
		}
		
		/// <summary>
		/// Callback del botón de tienda
		/// </summary>
		private void OnButtonShopClick(IControlInput input, UnityEngine.EventSystems.PointerEventData eventData)
		{
			OpenShopMenu (true);
		}

        private void UpdateButtonsColor()
        {
            _builderHUDMenuScreenView.SetButtonPrestigeSelected(_openedMenuChannel == (int)ScreenManager.Channel.BuilderPanelPrestige);
            _builderHUDMenuScreenView.SetButtonUpgradesSelected(_openedMenuChannel == (int)ScreenManager.Channel.BuilderPanelUpgrades);
            _builderHUDMenuScreenView.SetButtonShipSelected(_openedMenuChannel == (int)ScreenManager.Channel.BuilderShipUpgrades);
            _builderHUDMenuScreenView.SetButtonHeroesSelected(_openedMenuChannel == (int)ScreenManager.Channel.BuilderPanelHeroes);
            _builderHUDMenuScreenView.SetButtonShopSelected(_openedMenuChannel == (int)ScreenManager.Channel.BuilderPanelShop);
        }

		/// <summary>
		/// Ejecuta el setup de los botones cuando se activa la pestaña
		/// </summary>
		private void OnAllowBuilderMenuHandler(object sender, System.EventArgs e)
		{
			_builderHUDMenuScreenView.SetupButtonsLocks();
		}

		/// <summary>
		/// Ejecuta el setup de los botones cuando se activan las notificaciones de estos menús
		/// </summary>
		private void OnNotificationBuilderMenuHandler(object sender, System.EventArgs e)
		{
			_builderHUDMenuScreenView.SetupButtonsNotifications();
		}
        
        /// <summary>
        /// Opens the panel for screenChannel, closing any other open panel first, or closes it when
        /// it is already open and closeIfOpen is set.
        /// </summary>
        private void ShowNewMenuOrClose<T>(int screenChannel, bool closeIfOpen = false) where T : ScreenController, new()
        {
            // Si el menú no está abierto lo abrimos
            if (_openedMenuChannel != screenChannel && !Singleton<ScreenManager>.Instance.IsInTransitionOrLoadingState())
            {
                // Si ya hay un menú abierto lo cerramos
                if (IsMenuOpen())
                {
                    // The close keeps HUD input blocked and raises no closed event, as another
                    // panel takes its place at once.
                    CloseOpenMenu(false);
                }
                else
                {
                    // Activamos el input de la pantalla del panel de mejoras
                    Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<BuilderHUDScreenController>().BlockInput(true);
                }
                
                T screenController = Singleton<ScreenManager>.Instance.LoadAsyncOrGetScreen<T>();
                // Pushed on its own channel with the shared slide in and out transitions.
                Singleton<ScreenManager>.Instance.ShowScreen(screenController, new ScreenManager.ShowParameters(screenChannel, 0f, 0f, true, ScreenManager.ShowMode.Push, _transitionTime, _transitionIn, _transitionOut));
                // Set after ShowScreen so that CloseOpenMenu above acted on the previous channel.
                _openedMenuChannel = screenChannel;
                if (_openedMenuChannel == (int)ScreenManager.Channel.BuilderPanelUpgrades)
                    GameBuilderManager.Instance.NotifyOnOpenUpgrades();
            }
            else if (closeIfOpen)
            {
                // Si el menú que estaba abierto es el mismo, lo cerramos
                CloseOpenMenu();
            }

            // Reproducimos el sonido
            AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUIButtonSelectMenu);

            // Runs on every call, including blocked ones, so the highlight always follows
            // _openedMenuChannel.
            UpdateButtonsColor();
        }

        private void NotifyMenuClosed()
        {
            // Null when there are no listeners, so invoking it unchecked would throw.
            if (OnMenuClosed != null)
            {
                OnMenuClosed();
            }
        }

        /// <summary>
        /// Hace aparecer el texto de bloqueo por el alpha
        /// </summary>
        private IEnumerator ShowLockedText()
        {
            float time = 0f;
            // The fade lasts two seconds, and alpha is clamped to 1 while more than one second is
            // left.
            float maxTime = 2f;

            // Hacemos el alpha del color máximo
            var _lockTextColor = _builderHUDMenuScreenView.LockText.color;
            _lockTextColor.a = 1f;
            _builderHUDMenuScreenView.LockText.color = _lockTextColor;

            while (time < maxTime)
            {
                _lockTextColor = _builderHUDMenuScreenView.LockText.color;
                // Alpha is the remaining time: at 0.5 s elapsed it is 1.5 and stays at full
                // opacity; at 1.5 s it is 0.5.
                _lockTextColor.a = maxTime - time;
                _builderHUDMenuScreenView.LockText.color = _lockTextColor;
                time += Time.deltaTime;
                yield return null;
            }

            // The loop can end with a small positive alpha, so the notice is zeroed explicitly at
            // the end.
            _lockTextColor = _builderHUDMenuScreenView.LockText.color;
            _lockTextColor.a = 0f;
            _builderHUDMenuScreenView.LockText.color = _lockTextColor;
        }
    }
}
