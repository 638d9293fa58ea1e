// Stand-in for the engine's UnityEngine.Assertions and UnityEngine.Profiling namespaces: the game's code
// imports them but calls none of their members.
namespace UnityEngine.Assertions
{
}

namespace UnityEngine.Profiling
{
}
