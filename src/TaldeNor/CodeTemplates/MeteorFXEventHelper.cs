/*
 * Ends the nearest MeteorFX on this object or its parents, releasing it under the MeteorFX pool
 * type.
 */
using ClashOfClickers.Pooling;
using UnityEngine;

namespace TaldeNor.CodeTemplates
{
    public class MeteorFXEventHelper : MonoBehaviour
    {
        public void OnFxFinished()
        {
            GetComponentInParent<MeteorFX>().OnFXFinished(PoolObjType.MeteorFX);
        }
    }
}
