using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The note that makes a tile super: it pops up at the end of the chain that earned it, waits
/// there until GameConnect picks a target, then flies to that tile and makes it super on arrival.
/// The static list holds every icon not yet arrived, so isAnimating tells whether any is still
/// on its way.
/// </summary>
public class SuperifyIcon : MonoBehaviour
{
	private const float POP_TIME = .3f;
	private const float FLY_TIME_BASE = .4f;
	/// <summary>
	/// Extra flight time per cell of distance (a cell is 160 wide).
	/// </summary>
	private const float FLY_TIME_PER_CELL = .05f;

	private Vector3 _Start;
	private Vector3 _Target;
	private Tile _TargetTile;
	private float _Time;
	private float _FlyTime;
	private float _FlyDuration;

	private static List<SuperifyIcon> _Pool = new List<SuperifyIcon>();

	public static bool isAnimating()
	{
		return _Pool.Count > 0;
	}

	public static void resetPool()
	{
		foreach (SuperifyIcon icon in _Pool)
		{
			Destroy(icon.gameObject);
		}
		_Pool.Clear();
	}

	public static void remove(SuperifyIcon icon)
	{
		_Pool.Remove(icon);
		Destroy(icon.gameObject);
	}

	public static SuperifyIcon getAndAdd()
	{
		SuperifyIcon icon = Instantiate(Resources.Load<SuperifyIcon>("Prefabs/SuperifyIcon"));
		_Pool.Add(icon);
		return icon;
	}

	public void setStartPos(Tile tile)
	{
		setStartPos(tile.getCorrectGraphicsPos());
	}

	public void setStartPos(Vector2 pos)
	{
		transform.localScale = Vector3.zero;
		transform.localPosition = _Start = pos;
	}

	public void setTarget(Tile tile)
	{
		if (tile != null)
		{
			_TargetTile = tile;
			_Target = tile.getCorrectGraphicsPos();
			_Start = transform.localPosition;
			_FlyDuration = FLY_TIME_BASE + Vector3.Distance(_Start, _Target) / 160f * FLY_TIME_PER_CELL;
			_FlyTime = 0;
		}
	}

	private void Update()
	{
		_Time += Time.deltaTime;
		transform.localScale = Vector3.one * Mathf.Min(_Time / POP_TIME, 1f);

		if (_TargetTile == null)
		{
			return;
		}

		_FlyTime += Time.deltaTime;
		float t = Mathf.Min(_FlyTime / _FlyDuration, 1f);
		// Eases out, so the note slows down as it lands.
		transform.localPosition = Vector3.Lerp(_Start, _Target, 1f - (1f - t) * (1f - t));
		if (t >= 1f)
		{
			_TargetTile.makeSuper();
			AudioManager.sendSFXSuperifyMonsters();
			_Pool.Remove(this);
			Destroy(gameObject);
		}
	}
}
