using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// View of the metronome (pooled as TILE_METRONOME): the metronome animation that the gameplay
/// pool keeps under the totem bit, a label with the beats still needed before it fires (a
/// chain's preview counts as given), and a mark in the totem's colour on each neighbouring cell
/// whose chains charge it.
/// </summary>
public class TotemTileGraphics : TileGraphics
{
	const string ANIM_PREFIX = "metronome";
	const string MARK_SPRITE = "totemMark";
	const float MARK_ALPHA = 0.5f;

	public UILabel _ChargeLabel;
	public UISprite _Body;

	List<GameObject> _Marks = new List<GameObject>();

	public override void updateGraphics()
	{
		if(!initialized || _Tile == null)
		{
			return;
		}

		if(_CurrentAnim == null)
		{
			_CurrentAnim = instantiateToParent(TileBase.SPECIAL_BITS_TOTEM, _BottomPivot.gameObject, ANIM_PREFIX, Vector3.zero);
			_CurrentAnim.CurrentType = TileBase.SPECIAL_BITS_TOTEM;
			_CurrentType = TileBase.SPECIAL_BITS_TOTEM;
		}

		int color = _Tile.getColorBits();
		_CurrentAnim.setColor(color, _Tile.getSpecialBits(), _Tile.getHealth());
		_CurrentAnim.gameObject.SetActive(true);
		_CurrentAnim.changeState(_Tile.GetStaticAnimState());

		Color c;
		if(_Body != null && GameModeAssets.get().MetronomeColors.TryGetValue(color, out c))
		{
			_Body.color = c;
		}
		if(_ChargeLabel != null && GameModeAssets.get().NumColors.TryGetValue(color, out c))
		{
			_ChargeLabel.color = c;
		}
	}

	public void showBeatsLeft(int beats)
	{
		if(_ChargeLabel != null)
		{
			_ChargeLabel.text = beats.ToString();
		}
	}

	/// <summary>
	/// The totem beats: its one-shot attack state, which falls back to static on its own.
	/// </summary>
	public void fire()
	{
		if(_CurrentAnim != null)
		{
			_CurrentAnim.changeState(TileAnimBase.STATE_BUBBLE_ATTACK);
		}
	}

	public void clearMarks()
	{
		foreach(GameObject mark in _Marks)
		{
			if(mark != null)
			{
				Destroy(mark);
			}
		}
		_Marks.Clear();
	}

	/// <summary>
	/// Puts a mark under a neighbouring cell, at its position in the grid's space.
	/// </summary>
	public void addMark(Transform bgParent, Vector3 localPos)
	{
		GameObject mark = new GameObject("TotemMark");
		mark.transform.parent = bgParent;
		mark.transform.localPosition = localPos;
		mark.transform.localScale = Vector3.one;

		UISprite sprite = mark.AddComponent<UISprite>();
		sprite.spriteName = MARK_SPRITE;
		sprite.width = TileBase.TILE_GRAPHIC_WIDTH;
		sprite.height = TileBase.TILE_GRAPHIC_HEIGHT;
		Color c;
		if(GameModeAssets.get().MetronomeColors.TryGetValue(_Tile.getColorBits(), out c))
		{
			c.a = MARK_ALPHA;
			sprite.color = c;
		}
		_Marks.Add(mark);
	}
}
