// Stand-in for the DragonBones Unity runtime's armature component: nothing is drawn, so it holds
// its flip as a plain value.
using UnityEngine;

namespace DragonBone
{
    public class DragonBoneArmature : MonoBehaviour
    {
        public bool flipX;
    }
}
