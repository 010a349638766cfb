// Replacement for StrangeIoC's ContextView: the scene's MonoBehaviour that holds the context.
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        public MVCSContext context;
    }
}
