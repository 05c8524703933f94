// Stand-in for the Unity engine's UI Image: holds its sprite, override sprite and fill amount.
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        [System.NonSerialized]
        private Sprite _overrideSprite;
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; } = new Sprite();

        /// <summary>
        /// The sprite shown instead of sprite while set; reading it gives the sprite actually shown.
        /// </summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : sprite; }
            set { _overrideSprite = value; }
        }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }
}
