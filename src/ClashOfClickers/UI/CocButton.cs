/*
 * A Button subclass that switches between three sprite-and-input configurations. It also caches
 * lookups of its Image and ControlInput, both of which RequireComponent guarantees are present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using TaldeNor.UI;
using TaldeNor.Audio;
using TaldeNor.DesignPatterns;


using ClashOfClickers.Managers;


namespace ClashOfClickers.UI
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(ControlInput))]
    public class CocButton : Button
    {
        #region Public Attributes
        
        public enum State
        {
            ON,
            OFF,
            ALT
        }

        public Sprite OnSprite;
        public Sprite OffSprite;
        public Sprite AltSprite;

       #endregion

       /// <summary>
       /// ON and OFF set the sprite, the Button's interactable flag and ControlInput together. ALT
       /// changes the sprite and enables input but leaves interactable as it was, so ALT after OFF
       /// keeps the Button non-interactable.
       /// </summary>
       public void SetState(State state)
       {
           switch (state)
           {
               case State.ON:
                   {
                       Image.overrideSprite = OnSprite;
                       base.interactable = true;
                       ControlInput.Enabled = true;
                       break;
                   }
               case State.OFF:
                   {
                       Image.overrideSprite = OffSprite;
                       base.interactable = false;
                       ControlInput.Enabled = false;
                       break;
                   }
               case State.ALT:
                   {
                       Image.overrideSprite = AltSprite;
                       ControlInput.Enabled = true;
                       break;
                   }
           }
       }

        #region Accessors

        /// <summary>
        /// Fetched with GetComponent on first access and cached afterwards; ControlInput below
        /// works the same way.
        /// </summary>
        public Image Image
        {
            get
            {
                if (_image == null)
                {
                    _image = GetComponent<Image>();
                }

                return _image;
            }
        }

        public ControlInput ControlInput
        {
            get
            {
                if (_controlInput == null)
                {
                    _controlInput = GetComponent<ControlInput>();
                }

                return _controlInput;
            }
        }

        #endregion

        #region Private and protected

        private Image _image;
        private ControlInput _controlInput;

        #endregion
    }
}
