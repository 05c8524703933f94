using UnityEngine;
using UnityEngine.UI;

namespace TaldeNor.UI
{
    /// <summary>
    /// Plays a frame animation on an Image by swapping its sprite every _frameTime seconds of game
    /// time. Played once, it turns the image off after the last frame; otherwise it loops.
    /// </summary>
    public class ImageLooper : MonoBehaviour
    {
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Sprite[] _sprites;
        [SerializeField]
        private float _frameTime = 0.05f;

        private bool _playing;
        private bool _playOnce;
        private float _time;

        public void ActivateAndStartAnimation(bool playOnce)
        {
            gameObject.SetActive(true);
            _image.enabled = true;
            _playOnce = playOnce;
            _time = 0f;
            _playing = true;
            ShowFrame();
        }

        private void Update()
        {
            if (_playing)
            {
                _time += Time.deltaTime;
                ShowFrame();
            }
        }

        private void ShowFrame()
        {
            int frame = _frameTime > 0f ? (int)(_time / _frameTime) : 0;
            if (frame >= _sprites.Length)
            {
                if (_playOnce)
                {
                    _playing = false;
                    _image.enabled = false;
                    return;
                }
                if (_sprites.Length == 0)
                {
                    return;
                }
                frame %= _sprites.Length;
            }
            _image.sprite = _sprites[frame];
        }
    }
}
