// Stand-in for the Unity engine's UI Slider: holds its value within the default 0..1 range.
namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        private float _value;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }
}
