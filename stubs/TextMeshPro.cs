// Stand-in for the TextMesh Pro plug-in (TMPro): a text drawn in the world beside its sprite.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
        public int sortingOrder;
    }
}
