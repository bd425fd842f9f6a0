using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which levels open with a cutscene: _CutscenesLevels holds 1-based level numbers and
/// _Cutscenes, in the same order, the scene played before each. Starting such a level from the
/// map, or reaching it with "next", loads the cutscene scene instead of GameMode. Loaded from the
/// Resources asset "CutscenesConfig"; without it no level has a cutscene.
/// </summary>
public class CutscenesConfig : SerializedSettings
{
	private const string ASSET_NAME = "CutscenesConfig";

	[Serializable]
	public class Cutscene
	{
		public string _Scene;
	}

	public List<int> _CutscenesLevels = new List<int>();
	public Cutscene[] _Cutscenes = new Cutscene[0];

	private static CutscenesConfig _Instance;

	public static CutscenesConfig instance
	{
		get
		{
			if (_Instance == null)
			{
				_Instance = createInstance<CutscenesConfig>("Assets/Resources", "Resources", ASSET_NAME, ".asset");
			}
			return _Instance;
		}
	}
}
