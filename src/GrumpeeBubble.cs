/*
 * Animates a bubble that waits 0.6 s, then flies from a start position to a target tile while
 * wobbling and scaling in, and collects that tile when it arrives. Callers create it with
 * getAndAdd, then call setStartPos and setTarget. The static list tracks live bubbles so
 * isAnimating can report whether any are still in flight.
 */
using UnityEngine;
using System.Collections.Generic;

public class GrumpeeBubble : MonoBehaviour
{
	private const float DELAY = .6f;
	private bool _Homing;
	private float _StartScale = 1f;
	private Vector3 _Start;
	private Vector3 _Target;
	private Vector3 _Position;
	/// <summary>
	/// Starts negative, so Update does nothing for the first DELAY seconds.
	/// </summary>
	private float _Time = -DELAY;
	private float _HomingTime;
	private float _TargetTime;
	private Tile _TargetTile;
	private Transform _Transform;

	private static List<GrumpeeBubble> _Pool = new List<GrumpeeBubble>();

	public static bool isAnimating()
	{
		return _Pool.Count > 0;
	}

	private void Awake()
	{
		_Transform = transform;
	}

	public static void resetPool()
	{
		foreach (GrumpeeBubble bubble in _Pool)
		{
			Destroy(bubble.gameObject);
		}
		_Pool.Clear();
	}

	public static void remove(GrumpeeBubble bubble)
	{
		_Pool.Remove(bubble);
		Destroy(bubble.gameObject);
	}

	private void Update()
	{
		_Time += Time.deltaTime;
		if (_Time > 0f)
		{
			// Progress is read before _HomingTime advances this frame. Lerp reaches the target at
			// t = 0.75 and clamps after that, so the last quarter only lets the wobble settle.
			float t = _HomingTime / _TargetTime;
			float sin = Utils.fastSin((_Time * 3f));
			float cos = Utils.fastCos((_Time * 3f));
			if (_Homing)
			{
				_HomingTime += Time.deltaTime;
				_Position = Vector3.Lerp(_Start, _Target, t / 0.75f);
				if (t < 0.25f)
				{
					_Transform.localScale = new Vector3(1f + sin * .15f, 1f + cos * 0.15f, 1f) * (t / 0.25f) * _StartScale;
				}
				else
				{
					_Transform.localScale = new Vector3(1f + sin * .15f, 1f + cos * 0.15f, 1f) * _StartScale;
				}
			}
			// The wobble amplitudes of 80 and 73 shrink linearly to zero as t reaches 1, so the
			// bubble lands exactly on the target.
			sin *= (1f - t) * 80f;
			cos *= (1f - t) * 73f;
			_Transform.localPosition = _Position + new Vector3(sin, cos);
			if (t >= 1f)
			{
				_TargetTile.Collect(TileBase.CollectType.BUBBLE, null, 0f);
				_Pool.Remove(this);
				Destroy(gameObject);
				AudioManager.playOneShotTotal(AudioManager.ID_SFX_BUBBLIFY_MONSTERS);
			}
		}
	}

	public void setTarget(Tile tile)
	{
		// Longer trips take longer: a tile 320 units away gives 1 + 320 / 160 * 0.25 = 1.5 s of
		// homing.
		if (tile != null)
		{
			_TargetTile = tile;
			_Target = tile.getCorrectGraphicsPos();
			_Homing = true;
			// Stack calculation to update tile one by one
			_TargetTime = 1f + Vector3.Distance(_Start, _Target) / 160f * 0.25f;
		}
	}

	public void setStartPos(Vector2 pos)
	{
		// Scale starts at zero, and Update grows it to _StartScale over the first quarter of
		// homing.
		transform.localScale = Vector3.zero;
		transform.localPosition = _Start = _Position = pos;
	}

	public void setStartPos(Tile tile)
	{
		transform.localScale = Vector3.zero;
		transform.localPosition = _Start = _Position = tile.getCorrectGraphicsPos();
	}

	public static GrumpeeBubble getAndAdd()
	{
		// Loads the prefab from Resources on every call and registers the new bubble, so
		// isAnimating stays true until it is collected or removed.
		GrumpeeBubble bubble = Instantiate(Resources.Load<GrumpeeBubble>("Prefabs/GrumpeeBubble"));
		_Pool.Add(bubble);
		return bubble;
	}

}
