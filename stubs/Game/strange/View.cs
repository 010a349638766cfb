// Replacement for StrangeIoC's View: a MonoBehaviour that registers with the context (injection and its mediator).
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour
    {
        [System.NonSerialized]
        internal MVCSContext registeredWith;

        // The engine calls only the most derived Awake: a subclass that hides or overrides it
        // without base.Awake() is registered in Start instead, as is a view woken before any context.
        protected virtual void Awake()
        {
            RegisterWith(MVCSContext.firstContext);
        }

        protected virtual void Start()
        {
            RegisterWith(MVCSContext.firstContext);
        }

        protected virtual void OnDestroy()
        {
            if (registeredWith != null)
            {
                registeredWith.RemoveView(this);
            }
        }

        internal void RegisterWith(MVCSContext context)
        {
            if (context != null)
            {
                context.AddView(this);
            }
        }
    }
}
