/*
 * Runs the settings popup. Each toggle button flips a flag on UserManager, sets the matching
 * AudioManager volume where there is one, and then redraws that row's label from TextsInGameData
 * and its icon from an on/off sprite pair. Init paints every row once from the stored flags.
 * OnControlsActivate attaches or detaches every click handler, so the buttons respond only while
 * the base popup has its controls enabled. The language button switches between two
 * LocalizationManager languages and then rewrites all three labels through ChangeLanguagePanel,
 * while the remaining buttons forward to SocialManager, LeaderboardAchievementsManager or the
 * screen managers and keep no state here.
 */
using System.Collections.Generic;
using I2.Loc;
using ClashOfClickers.Managers;
using TaldeNor.Audio;
using TaldeNor.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ClashOfClickers.UI
{
	public class PopupSettings : CocPopup
	{
		/// <summary>
		/// Each toggle row (sound, music, notification) has a button, an Image whose sprite shows
		/// the state and a Text whose label is rewritten on every change; the other buttons only
		/// forward their clicks.
		/// </summary>
		[SerializeField][Header("SETTINGS POPUP")]
		private ControlInput _settingsCloseControlInput;

		[SerializeField]
		private ControlInput _settingsSoundControlInput;
		
		[SerializeField]
		private Image _settingsSoundImage;

		[SerializeField]
		private Text _settingsSoundText;

		[SerializeField]
		private ControlInput _settingsMusicControlInput;

		[SerializeField]
		private Image _settingsMusicImage;
		
		[SerializeField]
		private Text _settingsMusicText;
		
		[SerializeField]
		private ControlInput _settingsNotificationControlInput;

		[SerializeField]
		private Image _settingsNotificationImage;
		
		[SerializeField]
		private Text _settingsNotificationText;

		[SerializeField]
		private ControlInput _settingsLanguageControlInput;
		
		[SerializeField]
		private ControlInput _settingsRateUsControlInput;
		
		[SerializeField]
		private ControlInput _settingsRestoreControlInput;
		
		[SerializeField]
		private ControlInput _settingsMailControlInput;
		
		[SerializeField]
		private ControlInput _settingsLeaderboardControlInput;
		
		[SerializeField]
		private ControlInput _settingsFacebookControlInput;
		
		[SerializeField]
		private ControlInput _settingsTwitterControlInput;
		
		[SerializeField]
		private ControlInput _settingsGooglePlusControlInput;
		
		/// <summary>
		/// Sprite pairs used by SetAudioButton, SetMusicButton and SetNotificationsButton: the On
		/// sprite is shown when the matching UserManager flag is true and the Off sprite otherwise.
		/// </summary>
		[Space(10)]
		
		[SerializeField]
		private Sprite _settingsAudioOnSprite;
		
		[SerializeField]
		private Sprite _settingsAudioOffSprite;
		
		[SerializeField]
		private Sprite _settingsMusicOnSprite;
		
		[SerializeField]
		private Sprite _settingsMusicOffSprite;
		
		[SerializeField]
		private Sprite _settingsNotificationOnSprite;

		[SerializeField]
		private Sprite _settingsNotificationOffSprite;

	    public override void Init ()
		{
			base.Init();

			_settingsRestoreControlInput.gameObject.SetActive(false);

			// Icons and labels both come from the flags stored on UserManager, so reopening the
			// popup shows the state left by the last toggle; for example, SoundOn false gives
			// _settingsAudioOffSprite and SETTINGS_SOUND_OFF.
			SetAudioButton(UserManager.Instance.SoundOn);
			SetMusicButton(UserManager.Instance.MusicOn);
			SetNotificationsButton(UserManager.Instance.NotificationOn);

			// ChangeLanguagePanel repeats this label selection, so a change to the label rules has
			// to be made in both places.
			if (UserManager.Instance.SoundOn)
			{
				_settingsSoundText.text = TextsInGameData.Instance.SETTINGS_SOUND_ON;
			}
			else
			{
				_settingsSoundText.text = TextsInGameData.Instance.SETTINGS_SOUND_OFF;
			}

			if (UserManager.Instance.MusicOn)
			{
				_settingsMusicText.text = TextsInGameData.Instance.SETTINGS_MUSIC_ON;
			}
			else
			{
				_settingsMusicText.text = TextsInGameData.Instance.SETTINGS_MUSIC_OFF;
			}
			
			if (UserManager.Instance.NotificationOn)
			{
				_settingsNotificationText.text = TextsInGameData.Instance.SETTINGS_NOTIFICATION_ON;
			}
			else
			{
				_settingsNotificationText.text = TextsInGameData.Instance.SETTINGS_NOTIFICATION_OFF;
			}
		}

		/// <summary>
		/// Called with true to enable the buttons and with false to disable them;
		/// base.OnControlsActivate runs first either way.
		/// </summary>
		public override void OnControlsActivate(bool isEnable)
		{
			base.OnControlsActivate(isEnable);

			if (isEnable)
			{
				// Removing before adding keeps each handler attached at most once, so repeated
				// calls with true never make one click run a handler twice; removing a handler
				// that is not attached does nothing.
				_settingsCloseControlInput.OnInputClickEvent -= OnSettingsCloseButtonClick;
				_settingsCloseControlInput.OnInputClickEvent += OnSettingsCloseButtonClick;

				_settingsSoundControlInput.OnInputClickEvent -= OnSettingsSoundButtonClick;
				_settingsSoundControlInput.OnInputClickEvent += OnSettingsSoundButtonClick;

				_settingsMusicControlInput.OnInputClickEvent -= OnSettingsMusicButtonClick;
				_settingsMusicControlInput.OnInputClickEvent += OnSettingsMusicButtonClick;

				_settingsNotificationControlInput.OnInputClickEvent -= OnSettingsNotificationButtonClick;
				_settingsNotificationControlInput.OnInputClickEvent += OnSettingsNotificationButtonClick;

				_settingsRateUsControlInput.OnInputClickEvent -= OnSettingsRateUsButtonClick;
				_settingsRateUsControlInput.OnInputClickEvent += OnSettingsRateUsButtonClick;

				_settingsLanguageControlInput.OnInputClickEvent -= OnSettingsLanguageButtonClick;
				_settingsLanguageControlInput.OnInputClickEvent += OnSettingsLanguageButtonClick;
				
				_settingsRestoreControlInput.OnInputClickEvent -= OnSettingsRestoreButtonClick;
				_settingsRestoreControlInput.OnInputClickEvent += OnSettingsRestoreButtonClick;
				
				_settingsMailControlInput.OnInputClickEvent -= OnSettingsMailButtonClick;
				_settingsMailControlInput.OnInputClickEvent += OnSettingsMailButtonClick;
				
				_settingsLeaderboardControlInput.OnInputClickEvent -= OnSettingsLeaderboardButtonClick;
				_settingsLeaderboardControlInput.OnInputClickEvent += OnSettingsLeaderboardButtonClick;

			    _settingsTwitterControlInput.OnInputClickEvent -= OnSettingsTwitterButtonClick;
			    _settingsTwitterControlInput.OnInputClickEvent += OnSettingsTwitterButtonClick;
                
			    _settingsFacebookControlInput.OnInputClickEvent -= OnSettingsFacebookButtonClick;
			    _settingsFacebookControlInput.OnInputClickEvent += OnSettingsFacebookButtonClick;
			    
			    _settingsGooglePlusControlInput.OnInputClickEvent -= OnSettingsGooglePlusButtonClick;
			    _settingsGooglePlusControlInput.OnInputClickEvent += OnSettingsGooglePlusButtonClick;
			}
			else
			{
				// Detaches every handler attached above, so clicks are ignored while the controls
				// are disabled.
				_settingsCloseControlInput.OnInputClickEvent -= OnSettingsCloseButtonClick;

				_settingsSoundControlInput.OnInputClickEvent -= OnSettingsSoundButtonClick;
				
				_settingsMusicControlInput.OnInputClickEvent -= OnSettingsMusicButtonClick;
				
				_settingsNotificationControlInput.OnInputClickEvent -= OnSettingsNotificationButtonClick;

				_settingsRateUsControlInput.OnInputClickEvent -= OnSettingsRateUsButtonClick;
				
				_settingsLanguageControlInput.OnInputClickEvent -= OnSettingsLanguageButtonClick;
				
				_settingsRestoreControlInput.OnInputClickEvent -= OnSettingsRestoreButtonClick;
				
				_settingsMailControlInput.OnInputClickEvent -= OnSettingsMailButtonClick;
				
				_settingsLeaderboardControlInput.OnInputClickEvent -= OnSettingsLeaderboardButtonClick;

			    _settingsFacebookControlInput.OnInputClickEvent -= OnSettingsFacebookButtonClick;
                
				_settingsTwitterControlInput.OnInputClickEvent -= OnSettingsTwitterButtonClick;
				
				_settingsGooglePlusControlInput.OnInputClickEvent -= OnSettingsGooglePlusButtonClick;
			}
		}

		/// <summary>
		/// Plays the menu-select sound on every call, hiding included, and always passes null to
		/// the base instead of customData.
		/// </summary>
		public override void Show(bool show, bool animate, object customData = null)
		{
			AudioManager.Instance.PlayAudioNewInstance(Sounds.AudioUIButtonSelectMenu);
			
			base.Show(show, animate, null);
		}

		private void OnSettingsCloseButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIPanelClose);
			
			// Hides with animation. When GameBuilderManager.IsModeNormal returns false, the popups
			// screen is then closed and shown again with ShowParameters(75).
			Show(false, true);

			if (!GameBuilderManager.Instance.IsModeNormal())
			{
				ScreenManager.Instance.CloseScreen(PopupsScreenController.ScreenController);
                ScreenManager.Instance.ShowScreen(PopupsScreenController.ScreenController, new ScreenManager.ShowParameters(75));
			}
		}

		/// <summary>
		/// Toggles SoundOn. Turning it on plays a confirmation sound and sets VolumeSoundFX to 1,
		/// and turning it off sets VolumeSoundFX to 0, so the flag and the effects volume always
		/// change together; the icon is refreshed last from the new flag.
		/// </summary>
		private void OnSettingsSoundButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (!UserManager.Instance.SoundOn)
			{
				AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
				
				UserManager.Instance.SoundOn = true;
				AudioManager.Instance.VolumeSoundFX = 1;

				_settingsSoundText.text = TextsInGameData.Instance.SETTINGS_SOUND_ON;
			}
			else
			{
				UserManager.Instance.SoundOn = false;
				AudioManager.Instance.VolumeSoundFX = 0;
				
				_settingsSoundText.text = TextsInGameData.Instance.SETTINGS_SOUND_OFF;
			}
			
			SetAudioButton(UserManager.Instance.SoundOn);
		}
		
		/// <summary>
		/// Same pattern as the sound toggle, applied to MusicOn and VolumeMusic: on gives volume 1
		/// with a confirmation sound, off gives volume 0 with no sound.
		/// </summary>
		private void OnSettingsMusicButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			if (!UserManager.Instance.MusicOn)
			{
				AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

				UserManager.Instance.MusicOn = true;
				AudioManager.Instance.VolumeMusic = 1;
				
				_settingsMusicText.text = TextsInGameData.Instance.SETTINGS_MUSIC_ON;
			}
			else
			{
				UserManager.Instance.MusicOn = false;
				AudioManager.Instance.VolumeMusic = 0;

				_settingsMusicText.text = TextsInGameData.Instance.SETTINGS_MUSIC_OFF;
			}
			
			SetMusicButton(UserManager.Instance.MusicOn);
		}
		
		/// <summary>
		/// Unlike sound and music, the click sound plays before the branch, on both enabling and
		/// disabling, and no AudioManager volume is touched; only the flag, label and icon change.
		/// </summary>
		private void OnSettingsNotificationButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

			if (!UserManager.Instance.NotificationOn)
			{
				UserManager.Instance.NotificationOn = true;
				
				_settingsNotificationText.text = TextsInGameData.Instance.SETTINGS_NOTIFICATION_ON;
			}
			else
			{
				UserManager.Instance.NotificationOn = false;
				
				_settingsNotificationText.text = TextsInGameData.Instance.SETTINGS_NOTIFICATION_OFF;
			}
			
			SetNotificationsButton(UserManager.Instance.NotificationOn);
		}

		/// <summary>
		/// Plays the confirmation sound, then hands off to SocialManager to show its rate prompt.
		/// </summary>
		private void OnSettingsRateUsButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);
			
			PluginsTemplate.Managers.SocialManager.Instance.ShowRateUs();
		}

		/// <summary>
		/// Two-way switch: when Language is English it becomes Spanish and CurrentLanguage takes
		/// the second entry of GetAllLanguages, and any other value, Spanish included, becomes
		/// English with the first entry. The list needs at least two entries in that order.
		/// </summary>
		private void OnSettingsLanguageButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

			List<string> languages = LocalizationManager.GetAllLanguages();

			if (UserManager.Instance.Language == Documents.Languages.English)
			{
				UserManager.Instance.Language = Documents.Languages.Spanish;
				LocalizationManager.CurrentLanguage = languages[1];
			}
			else
			{
				UserManager.Instance.Language = Documents.Languages.English;
				LocalizationManager.CurrentLanguage = languages[0];
			}

			// The labels are rewritten after CurrentLanguage changes so the ON/OFF texts are read
			// again after the switch; the HUD balance display is then refreshed through
			// UpdateBalanceSignal.
			ChangeLanguagePanel();
			
			BuilderHUDScreenController.ScreenController.UpdateBalanceSignal();
		}

	    private void OnSettingsRestoreButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
	    {
	    }

		private void OnProductRestored(string id)
		{
		}

		/// <summary>
		/// The mail and leaderboard buttons, unlike the other forwarding buttons, play no click
		/// sound.
		/// </summary>
		private void OnSettingsMailButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			PluginsTemplate.Managers.SocialManager.Instance.ShowMail();
		}
		
		private void OnSettingsLeaderboardButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			LeaderboardAchievementsManager.Instance.ShowLeaderboard();
		}

		/// <summary>
		/// The Facebook, Twitter and Google buttons share one shape: a confirmation sound, then the
		/// matching SocialManager call.
		/// </summary>
		private void OnSettingsFacebookButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

			PluginsTemplate.Managers.SocialManager.Instance.ShowFacebook();
		}

		private void OnSettingsTwitterButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

			PluginsTemplate.Managers.SocialManager.Instance.ShowTwitter();
		}
		
		private void OnSettingsGooglePlusButtonClick(IControlInput controlInput, UnityEngine.EventSystems.PointerEventData eventData)
		{
			AudioManager.Instance.PlayAudio(Sounds.AudioUIUpgradeOrbs);

			PluginsTemplate.Managers.SocialManager.Instance.ShowGoogle();
		}

		/// <summary>
		/// Picks the sound icon from the flag; called from Init and after each sound toggle, as are
		/// the music and notification versions below for their rows.
		/// </summary>
		private void SetAudioButton(bool enabled)
		{
			if (enabled)
			{
				_settingsSoundImage.sprite = _settingsAudioOnSprite;
			}
			else
			{
				_settingsSoundImage.sprite = _settingsAudioOffSprite;
			}
		}
		
		private void SetMusicButton(bool enabled)
		{
			if (enabled)
			{
				_settingsMusicImage.sprite = _settingsMusicOnSprite;
			}
			else
			{
				_settingsMusicImage.sprite = _settingsMusicOffSprite;
			}
		}
		
		private void SetNotificationsButton(bool enabled)
		{
			if (enabled)
			{
				_settingsNotificationImage.sprite = _settingsNotificationOnSprite;
			}
			else
			{
				_settingsNotificationImage.sprite = _settingsNotificationOffSprite;
			}
		}
		
		/// <summary>
		/// Rewrites all three labels from the current flags without touching icons or audio; it is
		/// used after a language switch because only the text depends on the language.
		/// </summary>
		private void ChangeLanguagePanel()
		{
			if (UserManager.Instance.SoundOn)
			{
				_settingsSoundText.text = TextsInGameData.Instance.SETTINGS_SOUND_ON;
			}
			else
			{
				_settingsSoundText.text = TextsInGameData.Instance.SETTINGS_SOUND_OFF;
			}

			if (UserManager.Instance.MusicOn)
			{
				_settingsMusicText.text = TextsInGameData.Instance.SETTINGS_MUSIC_ON;
			}
			else
			{
				_settingsMusicText.text = TextsInGameData.Instance.SETTINGS_MUSIC_OFF;
			}
			
			if (UserManager.Instance.NotificationOn)
			{
				_settingsNotificationText.text = TextsInGameData.Instance.SETTINGS_NOTIFICATION_ON;
			}
			else
			{
				_settingsNotificationText.text = TextsInGameData.Instance.SETTINGS_NOTIFICATION_OFF;
			}
		}
	}
}
