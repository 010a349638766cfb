// Replacement for StrangeIoC's mediation binder: which mediator type a view type gets.
using System;
using System.Collections.Generic;

namespace strange.extensions.mediation.impl
{
    public class MediationBinder
    {
        private readonly Dictionary<Type, Type> mediators = new Dictionary<Type, Type>();

        public MediationBinding Bind<T>()
        {
            return new MediationBinding(this, typeof(T));
        }

        internal void Map(Type viewType, Type mediatorType)
        {
            mediators[viewType] = mediatorType;
        }

        internal Type MediatorFor(Type viewType)
        {
            Type mediatorType;
            return mediators.TryGetValue(viewType, out mediatorType) ? mediatorType : null;
        }
    }

    public class MediationBinding
    {
        private readonly MediationBinder binder;
        private readonly Type viewType;

        internal MediationBinding(MediationBinder binder, Type viewType)
        {
            this.binder = binder;
            this.viewType = viewType;
        }

        public MediationBinding To<T>() where T : Mediator
        {
            // A later To replaces the mapped mediator, so a view gets just one. In StrangeIoC,
            // chained To calls give the view several mediators.
            binder.Map(viewType, typeof(T));
            return this;
        }
    }
}
