/*
 * Relays hero reveal, animation start, animation finish and lightning calls to the static
 * ScreenController of BuilderGachaScreenController.
 */
using UnityEngine;

namespace TaldeNor.CodeTemplates
{
    using UI = ClashOfClickers.UI.BuilderGachaScreenController;

    public class GachaHelper : MonoBehaviour
    {
        public void OnHeroRevealed()
        {
            UI.ScreenController.PlayHeroAudio();
        }

        public void OnAnimationStarted()
        {
            UI.ScreenController.NotifyGachaAnimationStarted();
        }

        public void OnAnimationFinished()
        {
            UI.ScreenController.NotifyGachaAnimationFinished();
        }

        public void PlayLightning()
        {
            UI.ScreenController.PlayLightning();
        }
    }
}
