// Replacement for StrangeIoC's binding scope enum, named by the [Implements] attribute (src/Implements.cs).
namespace strange.extensions.injector.api
{
    public enum InjectionBindingScope
    {
        SINGLE_CONTEXT,
        CROSS_CONTEXT
    }
}
