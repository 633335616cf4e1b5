// Stand-in for Unity's UnityEngine.Networking namespace, which AdManager imports and does not use.
// Compiled into the scripts' assembly: a namespace with no types is not seen across assemblies.
namespace UnityEngine.Networking { }
