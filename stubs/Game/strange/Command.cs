// Replacement for StrangeIoC's commands: a command binder that makes, injects and executes a command when its event is dispatched.
using System;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.injector;

namespace strange.extensions.command.impl
{
    public class Command
    {
        public virtual void Execute()
        {
        }
    }

    public class CommandBinder
    {
        private readonly InjectionBinder injectionBinder;
        private readonly List<CommandBinding> bindings = new List<CommandBinding>();

        public CommandBinder(InjectionBinder injectionBinder)
        {
            this.injectionBinder = injectionBinder;
        }

        public CommandBinding Bind(object evt)
        {
            CommandBinding binding = new CommandBinding(evt);
            bindings.Add(binding);
            return binding;
        }

        internal void ReactTo(IEvent evt)
        {
            foreach (CommandBinding binding in bindings.ToArray())
            {
                if (binding.commandType == null || !Equals(binding.evt, evt.type))
                {
                    continue;
                }
                if (binding.once)
                {
                    bindings.Remove(binding);
                }
                Command command = (Command)Activator.CreateInstance(binding.commandType);
                injectionBinder.Inject(command);
                command.Execute();
            }
        }
    }

    public class CommandBinding
    {
        internal readonly object evt;
        internal Type commandType;
        internal bool once;

        internal CommandBinding(object evt)
        {
            this.evt = evt;
        }

        public CommandBinding To<T>() where T : Command
        {
            // Each To overwrites the single command type, so a binding runs one command. In
            // StrangeIoC, chained To calls add commands, and every one of them runs.
            commandType = typeof(T);
            return this;
        }

        public CommandBinding Once()
        {
            once = true;
            return this;
        }
    }
}
