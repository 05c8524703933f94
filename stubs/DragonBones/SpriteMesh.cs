// Stand-in for the DragonBones Unity runtime's sprite mesh: nothing is drawn, so it holds the atlas
// material it is given.
using UnityEngine;

namespace DragonBone
{
    public class SpriteMesh : MonoBehaviour
    {
        public Material atlasMat;
    }
}
