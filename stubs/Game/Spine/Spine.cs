// Replacement for the Spine runtime's Spine.Unity namespace: Home_View only names it in a `using` line.
namespace Spine.Unity { }
