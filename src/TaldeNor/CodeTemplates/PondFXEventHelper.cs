/*
 * Forwards the pond cooldown and runes-finished calls to the nearest PondFX found on this object
 * or its parents.
 */
using UnityEngine;

namespace TaldeNor.CodeTemplates
{
    public class PondFXEventHelper : MonoBehaviour
    {

        public void OnPondCooldownFinished()
        {
            GetComponentInParent<PondFX>().OnPondCooldownFinished();
        }

        public void OnRunesAnimationFinished()
        {
            GetComponentInParent<PondFX>().OnRunesAnimationFinished();
        }
    }
}
