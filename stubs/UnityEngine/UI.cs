// Stand-in for the UnityEngine.UI namespace: the test screens import it and use nothing from it.
namespace UnityEngine.UI
{
	// Another assembly sees a namespace only through a type in it.
	internal static class Namespace
	{
	}
}
