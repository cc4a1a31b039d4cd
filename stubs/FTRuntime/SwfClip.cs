// Stand-in for FlashTools' SwfClip (FTRuntime), the renderer of a Flash animation. Nothing is drawn here,
// so the clip covers no area: its world bounds are empty, centred on its transform.
using UnityEngine;

namespace FTRuntime
{
    public class SwfClip : MonoBehaviour
    {
        public Bounds currentWorldBounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }
}
