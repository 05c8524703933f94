using TaldeNor.Audio;
using TaldeNor.DesignPatterns;
using UnityEngine;
using UnityEngine.UI;
using ClashOfClickers.Managers;

namespace ClashOfClickers.UI
{
	/// <summary>
	/// Skill icon control. Control and sets the state of the different icon skill slots.
	/// </summary>
    public class SkillIconControl : MonoBehaviour
    {
		/// <summary>
		/// The state is passed to GetSkillStateColor to pick the background tint.
		/// </summary>
		public enum ColorState
		{
			NEUTRAL,
			AFECTTING_ALLY,
			AFFECTING_ENEMY
		}

        #region Properties
		/// <summary>
		/// The skill BG image.
		/// </summary>
        [Header("Skills")]
        [SerializeField]
        private Image _skillBGImage;
		/// <summary>
		/// The skill icon image.
		/// </summary>
        [SerializeField]
        private Image _skillIconImage;
		/// <summary>
		/// The skill cooldown overlay image.
		/// </summary>
        [SerializeField]
        private Image _skillCooldownOverlayImage;
        #endregion

        #region Unity Methods
        void Awake()
        {
			// The overlay starts empty, so no cooldown shows before Configure is called.
			SetCooldownFillAmount(0);
        }
        #endregion

		/// <summary>
		/// Configure the specified skillType, skillIndex and colorState.
		/// </summary>
		/// <param name="skillType">Skill type.</param>
		/// <param name="skillIndex">Skill index.</param>
		/// <param name="colorState">Color state.</param>
		public void Configure(HeroesManager.SkillType skillType, int skillIndex, ColorState colorState = ColorState.NEUTRAL)
		{
			HeroSkillsAssetsManager.SkillSprites skillSprites = Singleton<HeroSkillsAssetsManager>.Instance.GetSkillSprite (skillType, skillIndex);
			_skillBGImage.sprite = skillSprites.BG;
			_skillIconImage.sprite = skillSprites.Icon;

			// With no background sprite, the background is made fully transparent and colorState
			// is not applied. It stays invisible until SetColorState sets a new color.
			if (_skillBGImage.sprite == null)
			{
				Color color = _skillBGImage.color;
				color.a = 0;

				_skillBGImage.color = color;
			}
			else
			{
				SetColorState(colorState);
			}

			// Reconfiguring a slot also clears any cooldown overlay left from the previous skill.
			SetCooldownFillAmount(0f);
		}

		/// <summary>
		/// Sets the color state.
		/// </summary>
		/// <param name="colorState">State.</param>
		public void SetColorState(ColorState colorState)
		{
			Color heroColor = Singleton<HeroSkillsAssetsManager>.Instance.GetSkillStateColor (colorState);
			_skillBGImage.color = heroColor;
		}

		/// <summary>
		/// Sets the cooldown fill amount.
		/// </summary>
		/// <param name="fillAmount">Fill amount.</param>
		public void SetCooldownFillAmount(float fillAmount)
		{
            // Unity clamps fillAmount to 0..1, where 0 hides the overlay and 1 covers the whole
            // icon.
            _skillCooldownOverlayImage.fillAmount = fillAmount;
		}
    }
}
