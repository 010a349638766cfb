// Replacement for StrangeIoC's context keys and events: the name the context's dispatcher is bound under, and the start event.
namespace strange.extensions.context.api
{
    public enum ContextKeys
    {
        CONTEXT_DISPATCHER
    }

    public enum ContextEvent
    {
        START
    }
}
