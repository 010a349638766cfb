// Replacement for StrangeIoC's MVCSContext: makes the binders and the dispatcher, maps bindings, registers the scene's views, starts.
using System;
using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.injector;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class MVCSContext
    {
        private static MVCSContext first;

        // The context views made later (enemies, gifts) register with: the first one whose view still lives.
        public static MVCSContext firstContext
        {
            get { return first != null && first.contextView != null ? first : null; }
        }

        public MonoBehaviour contextView { get; private set; }
        public InjectionBinder injectionBinder { get; private set; }
        public MediationBinder mediationBinder { get; private set; }
        public CommandBinder commandBinder { get; private set; }
        public IEventDispatcher dispatcher { get; private set; }

        private readonly HashSet<View> views = new HashSet<View>(ReferenceEqualityComparer.Instance);
        private readonly Dictionary<View, Mediator> mediators = new Dictionary<View, Mediator>(ReferenceEqualityComparer.Instance);

        public MVCSContext(MonoBehaviour view)
        {
            contextView = view;
            if (firstContext == null)
            {
                first = this;
            }
            injectionBinder = new InjectionBinder();
            mediationBinder = new MediationBinder();
            commandBinder = new CommandBinder(injectionBinder);
            EventDispatcher eventDispatcher = new EventDispatcher();
            eventDispatcher.commandBinder = commandBinder;
            dispatcher = eventDispatcher;
            injectionBinder.Bind(typeof(IEventDispatcher), ContextKeys.CONTEXT_DISPATCHER).ToValue(dispatcher);

            mapBindings();

            foreach (View sceneView in UnityEngine.Object.FindObjectsOfType<View>())
            {
                sceneView.RegisterWith(this);
            }
            dispatcher.Dispatch(ContextEvent.START);
        }

        protected virtual void mapBindings()
        {
        }

        // Injects the view and gives it its mediator (injected, the view under its own type); once per view.
        internal void AddView(View view)
        {
            if (!views.Add(view))
            {
                return;
            }
            view.registeredWith = this;
            injectionBinder.Inject(view);
            Type mediatorType = mediationBinder.MediatorFor(view.GetType());
            if (mediatorType != null)
            {
                // A copy made by Instantiate already carries the original's mediator component: it is reused.
                Component existing = view.GetComponent(mediatorType);
                Mediator mediator = (Mediator)(existing != null ? existing : view.gameObject.AddComponent(mediatorType));
                injectionBinder.Inject(mediator, view);
                mediators[view] = mediator;
                mediator.OnRegister();
            }
        }

        internal void RemoveView(View view)
        {
            views.Remove(view);
            Mediator mediator;
            if (mediators.Remove(view, out mediator))
            {
                mediator.OnRemove();
            }
        }
    }
}
