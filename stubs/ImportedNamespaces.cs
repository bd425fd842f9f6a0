// Stand-in for outside namespaces the game imports but uses nothing from; each gets one internal type so it exists in this assembly.
namespace com.ootii.Messages
{
	/// <summary>Marks the namespace of the ootii message dispatcher (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Soomla.Profile
{
	/// <summary>Marks the namespace of the Soomla profile plug-in (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.rjfun.cc.sim
{
	/// <summary>Marks the namespace of an rjfun plug-in (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.selrinex.mobile.kingsly
{
	/// <summary>Marks the namespace of an outside SDK (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace MiscUnityTools.UITransition
{
	/// <summary>Marks the namespace of a UI transition utility (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace Facebook.MiniJSON
{
	/// <summary>Marks the Facebook SDK's MiniJSON namespace (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.zalratix.core.daemon
{
	/// <summary>Marks a namespace of the outside core library (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.zalratix.core.services
{
	/// <summary>Marks a namespace of the outside core library (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.zalratix.core.utilz.debug
{
	/// <summary>Marks a namespace of the outside core library (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}

namespace com.zalratix.core.utilz.strings
{
	/// <summary>Marks a namespace of the outside core library (imported, unused).</summary>
	internal static class NamespaceMarker
	{
	}
}
