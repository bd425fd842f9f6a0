// The game's own namespaces that some files import but that hold nothing the game uses; each gets
// one internal type so the namespace exists.

namespace com.valnoza.game
{
	/// <summary>Marks the namespace (imported by TutorialModule, nothing used from it).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.valnoza.utils
{
	/// <summary>Marks the namespace (imported by QuitLevelPopup, nothing used from it).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace CustomJSON
{
	/// <summary>Marks the namespace (imported by RoadBlockPopup beside SimpleJSON, nothing used from it).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace GeneralParent
{
	/// <summary>Marks the namespace (imported by BoosterBottomPanel, nothing used from it).</summary>
	internal static class NamespaceMarker
	{
	}
}
