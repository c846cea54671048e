// Stand-in for MonoMod: the namespaces the module names.
namespace MonoMod.Utils { }
namespace MonoMod.ModInterop { }
