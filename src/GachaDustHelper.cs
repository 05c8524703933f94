/*
 * Plays the GachaRays sound through the shared AudioManager whenever OnAnimationStarted is
 * invoked.
 */
using UnityEngine;
using TaldeNor.DesignPatterns;
using TaldeNor.Audio;
using ClashOfClickers;

public class GachaDustHelper : MonoBehaviour
{
   public void OnAnimationStarted()
   {
       Singleton<AudioManager>.Instance.PlayAudio(Sounds.GachaRays);
   }
}
