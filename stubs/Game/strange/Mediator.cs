// Replacement for StrangeIoC's Mediator: a MonoBehaviour added beside its view, told when the view registers and goes.
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class Mediator : MonoBehaviour
    {
        public virtual void OnRegister()
        {
        }

        public virtual void OnRemove()
        {
        }
    }
}
