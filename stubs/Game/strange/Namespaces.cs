// Replacement for StrangeIoC namespaces that the game's scripts only name in `using` lines.
namespace strange.extensions.command.api { }
namespace strange.extensions.dispatcher.api { }
namespace strange.extensions.signal.impl { }
