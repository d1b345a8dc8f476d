// Stand-in for the UnityEngine.UI namespace: the test screens import it and use nothing from it.
namespace UnityEngine.UI
{
	internal static class Namespace
	{
	}
}
