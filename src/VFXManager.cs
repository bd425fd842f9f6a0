using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the one-shot board effects (music sheet, required / not required, chorus ...): takes the
/// effect from the gameplay pool, shows it at a position in the grid's space (under the grid
/// elements holder, which moves and scales with the grid) and gives it back when it has played.
/// Made on first use; the game scene takes it along when it is left.
/// </summary>
public class VFXManager : MonoBehaviour
{
	/// <summary>
	/// How long an effect stays, the match particle's duration.
	/// </summary>
	const float EFFECT_TIME = Tile.ANIM_TIME_EXPLODE;

	class Effect
	{
		public GamePlayPool.PrefabKey key;
		public Vector3 localPos;
		public float delay;
		public float timeLeft;
		public GameObject go;
	}

	static VFXManager _Instance;

	List<Effect> _Effects = new List<Effect>();

	public static VFXManager Instance
	{
		get
		{
			if(_Instance == null)
			{
				_Instance = new GameObject("VFXManager").AddComponent<VFXManager>();
			}
			return _Instance;
		}
	}

	/// <summary>
	/// Shows the effect at localPos after delay seconds (callers pass 0: at once).
	/// </summary>
	public void Add(GamePlayPool.PrefabKey key, Vector3 localPos, float delay)
	{
		Effect e = new Effect();
		e.key = key;
		e.localPos = localPos;
		e.delay = delay;
		e.timeLeft = EFFECT_TIME;
		_Effects.Add(e);
		if(delay <= 0)
		{
			show(e);
		}
	}

	void Update()
	{
		for(int i = _Effects.Count - 1; i >= 0; i--)
		{
			Effect e = _Effects[i];
			if(e.delay > 0)
			{
				e.delay -= Time.deltaTime;
				if(e.delay <= 0)
				{
					show(e);
				}
				continue;
			}

			e.timeLeft -= Time.deltaTime;
			if(e.timeLeft <= 0)
			{
				free(e);
				_Effects.RemoveAt(i);
			}
		}
	}

	void OnDestroy()
	{
		foreach(Effect e in _Effects)
		{
			free(e);
		}
		_Effects.Clear();
	}

	void show(Effect e)
	{
		e.go = GamePlayPool.GetFreeItem(e.key);
		if(e.go == null)
		{
			return;
		}
		if(GameScope.Instance != null)
		{
			e.go.transform.parent = GameScope.Instance.GridElementsHolder.transform;
		}
		e.go.transform.localPosition = e.localPos;
		e.go.transform.localScale = Vector3.one;
	}

	void free(Effect e)
	{
		if(e.go != null)
		{
			GamePlayPool.FlagFreeItem(e.key, e.go);
			e.go = null;
		}
	}
}
