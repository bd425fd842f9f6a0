// Stand-in for Unity's SendMessageOptions and LayerMask (engine not available here).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	/// <summary>
	/// Layers by name: Unity's built-in names, and every other name gets the next free layer
	/// from 8 on the first time it is asked for (the project's own layer list is not here), so a
	/// name always maps to the same layer.
	/// </summary>
	public struct LayerMask
	{
		private static readonly List<string> _Names = new List<string>
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
		};

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			lock (_Names)
			{
				int i = _Names.IndexOf(layerName);
				if (i >= 0)
				{
					return i;
				}
				if (_Names.Count >= 32)
				{
					return -1;
				}
				_Names.Add(layerName);
				return _Names.Count - 1;
			}
		}
	}
}
