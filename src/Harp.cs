/*
 * Consumable that sends just the selected tile through the game's explodeAndGetVictims path with a
 * two-second MAGIC delay, and always reports success. highlight previews the bomb and feeds the
 * chorus tiles plus the selected tile to the prediction.
 */
using System.Collections.Generic;
using UnityEngine;
using com.valnoza.config.generated;

public class Harp : ConsumableItem
{
	private const float COLLECT_DELAY = 2.0f;
	private List<Tile> _OkTiles = null;
	private List<Tile> _HilitedTiles = null;
	
	public Harp (ConsumablesEntry e): base(e)
	{
	}
	
	public override bool apply ()
	{
		base.apply();
		List<Tile> others = new List<Tile>();
		others.Add(_SelectedTile);
		_Game.explodeAndGetVictims (others, true, TileBase.CollectType.MAGIC, COLLECT_DELAY);
		return true;
	}
	
	private bool tileQualifies(Tile other)
	{
		bool res = other != null && !other.specialMatches(TileBase.SPECIAL_MASK_MULTITILE|TileBase.SPECIAL_MASK_NO_CONSU_TARGET);
		return res;
	}
	
	public override void update() 
	{ 
	}
	
	public override void highlight ()
	{
		_Game.highlightNewBomb (true, _SelectedTile, true);
		// The selected tile is appended to the chorus list so the prediction counts the source
		// tile as well.
		List<Tile> chorus = _Game.getChorusTiles (_SelectedTile, true);
		chorus.Add (_SelectedTile);
		_Game.updateConsuPrediction (chorus);
	}
	
	public override void playEffect()
	{
		GameObject newDisco = PowerUpsPool.Instance.GetBolaDeDisco();
		newDisco.SetActive(true);
		newDisco.transform.localPosition = new Vector3(0.0f, -200.0f, 0.0f);
		AudioManager.PlayPowerupSound(AudioManager.ID_SFX_CONSUMABLE_DISCO);
	}
}
