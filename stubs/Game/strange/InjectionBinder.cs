// Replacement for StrangeIoC's injection binder: fills public properties marked [Inject] / [Inject(name)] from bindings.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace strange.extensions.injector
{
    public class InjectionBinder
    {
        private readonly Dictionary<(Type, object), InjectionBinding> bindings = new Dictionary<(Type, object), InjectionBinding>();

        public InjectionBinding Bind<T>()
        {
            return Bind(typeof(T), null);
        }

        internal InjectionBinding Bind(Type type, object name)
        {
            InjectionBinding binding = new InjectionBinding(this, type);
            bindings[(type, name)] = binding;
            return binding;
        }

        public object GetInstance(Type type, object name)
        {
            InjectionBinding binding;
            if (!bindings.TryGetValue((type, name), out binding))
            {
                // A missing binding throws InvalidOperationException here, where StrangeIoC
                // reports it with its own InjectionException.
                throw new InvalidOperationException("No injection binding for " + type.Name + (name == null ? "" : " named " + name));
            }
            return binding.GetValue();
        }

        // Fills every [Inject] property of target; a property of exactly the type of `self`
        // (a mediator's view) gets `self`.
        public void Inject(object target, object self = null)
        {
            foreach (PropertyInfo property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                Inject attribute = property.GetCustomAttribute<Inject>(true);
                if (attribute == null || !property.CanWrite)
                {
                    continue;
                }
                if (self != null && attribute.name == null && property.PropertyType == self.GetType())
                {
                    property.SetValue(target, self);
                }
                else
                {
                    property.SetValue(target, GetInstance(property.PropertyType, attribute.name));
                }
            }
        }
    }

    public class InjectionBinding
    {
        private readonly InjectionBinder binder;
        private Type valueType;
        private bool singleton;
        private object value;

        internal InjectionBinding(InjectionBinder binder, Type type)
        {
            this.binder = binder;
            valueType = type;
        }

        public InjectionBinding To<T>()
        {
            valueType = typeof(T);
            return this;
        }

        public InjectionBinding ToSingleton()
        {
            singleton = true;
            return this;
        }

        internal InjectionBinding ToValue(object instance)
        {
            value = instance;
            singleton = true;
            return this;
        }

        internal object GetValue()
        {
            if (singleton && value != null)
            {
                return value;
            }
            // Made with new, MonoBehaviours too (as the engine allows), then injected itself.
            object instance = Activator.CreateInstance(valueType);
            if (singleton)
            {
                value = instance;
            }
            // Only [Inject] properties are filled, and only a parameterless constructor is used.
            // StrangeIoC can also inject through constructors and then calls [PostConstruct]
            // methods; neither happens here.
            binder.Inject(instance);
            return instance;
        }
    }
}
