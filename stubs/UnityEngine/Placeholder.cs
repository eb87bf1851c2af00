// Stand-in for the Unity engine (not the engine itself): see the README's section on stubs/.
namespace UnityEngine
{
}
