namespace CharisoDX2.Tests
{
	// The one shared helper that builds, for the tests, the scenes and prefabs that the example does not build
	// (design.md section 4): just the objects that the scripts look up or bind, blank. Each part of the game adds its part.
	public static partial class Scenes
	{
	}
}
