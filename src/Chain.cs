/*
 * Tracks one selection of tiles as the player builds it, keeping running totals of the tiles'
 * notes worth and chorus worth. addTile adds the newest tile and removeLast takes it off again,
 * and each keeps the totals, connect line, audio, music sheet and the game's new-bomb highlight in
 * step. discard releases every tile and zeroes the totals. The chorus total decides whether the
 * chain makes a bomb and whether it is super, and the bomb mark is kept on the newest tile. The
 * constructor clears the connect line before adding the first tile, so each new Chain starts a
 * fresh line.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chain {
	private List<Tile> _Tiles;
	/// <summary>
	/// Forces isSuper to true whatever the chorus total is; it is set only by the two-argument
	/// constructor.
	/// </summary>
	private bool _AlwaysSuper;
	/// <summary>
	/// Sum of getNotesWorth over the tiles, returned by getEffectiveCount.
	/// </summary>
	private int _EffectiveLength;
	private int _EffectiveNotesLength;
	/// <summary>
	/// Sum of getChorusWorth over the added tiles; it drives resultsInChorus, isSuper and
	/// getHighlightStrength.
	/// </summary>
	private int _EffectiveChorusLength;

	public const int HIGHLIGHT_NONE = -1;
	public const int HIGHLIGHT_LOW = 0;
	public const int HIGHLIGHT_MED = 1;
	public const int HIGHLIGHT_HI = 2;

	public Chain() {
		_Tiles = new List<Tile>();
	}

	public Chain(Tile first, bool alwaysSuper) : this() {
		_AlwaysSuper = alwaysSuper;

		ConnectLine.Clear();

		addTile(first);
		first.SetInChain(this);
	}

	public List<Tile> getTiles() { return _Tiles; }

	public Tile getTile(int i) { return _Tiles[i]; }

	/// <summary>
	/// A chorus total of 6 or more means the chain's last tile becomes a new bomb.
	/// </summary>
	public bool resultsInChorus() {
		return _EffectiveChorusLength >= 6;
	}

	public bool isSuper() {
		return _AlwaysSuper || (_EffectiveChorusLength >= 10);
	}

	/// <summary>
	/// A tile can join only if it matches every tile already in the chain and is not already in a
	/// chain.
	/// </summary>
	public bool newTileOK(Tile newTile) {
		return matches(newTile) && !newTile.InChain;
	}

	/// <summary>
	/// Integer division maps a chorus total of 6 or 7 to 0 (LOW), 8 or 9 to 1 (MED), and 10 or 11
	/// to 2 (HI).
	/// </summary>
	public int getHighlightStrength() {
		return (_EffectiveChorusLength - 6) / 2;
	}

	/// <summary>
	/// Walks back from the newest tile and returns the color bits of the latest tile that is not a
	/// happee. If every tile is a happee it returns COLOR_ALL, and an empty chain gives 0.
	/// </summary>
	public int getChainColor()
	{
		int i = _Tiles.Count;
		bool prevWasHappee = false;
		while (--i >= 0)
		{
			if (!_Tiles[i].specialMatches(TileBase.SPECIAL_BITS_HAPPEE))
			{
				return _Tiles[i].getColorBits();
			}
			else
			{
				prevWasHappee = true;
			}
		}

		if (prevWasHappee)
		{
			return TileBase.COLOR_ALL;
		}

		return 0;
	}

	/// <summary>
	/// Step from tile i to tile i+1 in grid coordinates, so i must be less than Count − 1.
	/// </summary>
	public Vector2 getMoveDir(int i) {
		return new Vector2(_Tiles[i + 1].getX() - _Tiles[i].getX(),
						   _Tiles[i + 1].getY() - _Tiles[i].getY());
	}

	public int addTile(Tile newTile) {
		if (newTile == null) return 0;

		ConnectLine.Add (newTile.getLinePos ());
		// Read before the add so that the bomb mark can move from the old last tile to the new one
		// below.
		bool prevResults = resultsInChorus();
		_Tiles.Add(newTile);
		int len = newTile.getNotesWorth();
		_EffectiveLength += len;
		_EffectiveNotesLength = _EffectiveLength;
		_EffectiveChorusLength += newTile.getChorusWorth();

		newTile.SetInChain(this);

		ConnectLine.SetColorByType(newTile.getActsAsColorBits());

		// Boss tiles send a boss trigger instead of the connect sound and add nothing to the music
		// sheet.
		if (newTile.specialMatches(TileBase.SPECIAL_BITS_BOSS))
		{
			AudioManager.sendBossTrigger("selection");
		}
		else
		{
			AudioManager.sendSFXConnect(_Tiles.Count, newTile);
			MusicSheet.instance.AddChain(newTile.getColorBits(), len, false);
		}


		// Only the newest tile carries the new-bomb mark, so the previous last tile, now at index
		// Count − 2, is cleared.
		if (prevResults)
			_Tiles[_Tiles.Count-2].unMarkAsNewBomb();

		if (resultsInChorus())
		{
			_Tiles[_Tiles.Count-1].markAsNewBomb();
			GameManager.instance.game.highlightNewBomb(true, newTile, isSuper());
		}
		else
		{
			GameManager.instance.game.highlightNewBomb(false, newTile, isSuper());
		}

		// all of the tiles are in the chain
		// (do this after the others for effects)
		for (int i = 0; i < _Tiles.Count; ++i) {
			Tile tile = _Tiles[i];
			if (tile != newTile)
				tile.SetInChain(this);
		}

		return getChainColor();
	}

	public void discard() {
		AudioManager.sendSFXConnect (0, null);
		// The mark sits on the last tile only while the chain results in a chorus.
		if (resultsInChorus())
			_Tiles[_Tiles.Count-1].unMarkAsNewBomb();
		_EffectiveChorusLength = _EffectiveLength = _EffectiveNotesLength = 0;
		for (int i = 0; i < _Tiles.Count; ++i) {
			_Tiles[i].SetInChain(null);
			_Tiles[i].Touched = false;
		}

		// Reads the last tile, so discard needs a non-empty chain.
		GameManager.instance.game.highlightNewBomb(false, _Tiles[_Tiles.Count-1], isSuper());

		MusicSheet.instance.Reset ();
	}

	public int removeLast() {
		// The chorus state before removal decides whether the old last tile's mark and highlight
		// must be cleared.
		bool prevResults = resultsInChorus();
		Tile lastTile = _Tiles[_Tiles.Count-1];
		if (prevResults)
		{
			lastTile.unMarkAsNewBomb();
			GameManager.instance.game.highlightNewBomb(false, lastTile, isSuper());
		}

		_Tiles.RemoveAt(_Tiles.Count-1);
		// make it static in the grid again
		lastTile.ResetToStatic();

		// re-update total length
		_EffectiveNotesLength -= lastTile.getNotesWorth();
		// The sound always gets at least 1, even when the remaining notes total drops to zero or
		// below.
		int newLength = Mathf.Max(1, _EffectiveNotesLength);

		int len = lastTile.getNotesWorth();
		_EffectiveLength -= len;
		_EffectiveChorusLength -= Mathf.Max(1, lastTile.getChorusWorth());

		// If the shorter chain still reaches a chorus, the mark moves back onto the new last tile.
		if (resultsInChorus())
		{
			_Tiles[_Tiles.Count-1].markAsNewBomb();
			GameManager.instance.game.highlightNewBomb(true, _Tiles[_Tiles.Count-1], isSuper());
		}

		for (int i = 0; i < _Tiles.Count; ++i) {
			_Tiles[i].SetInChain(this);
		}

		ConnectLine.RemoveLast ();

		AudioManager.sendSFXConnect(newLength, lastTile);

		MusicSheet.instance.RemoveChain (lastTile.getNotesWorth ());

		return getChainColor();
	}

	public Tile getLastTile() {
		return _Tiles[_Tiles.Count-1];
	}

	public Tile getFirstTile() { return _Tiles[0]; }

	/// <summary>
	/// Returns the tile before the last one, or null when the chain has fewer than two tiles.
	/// </summary>
	public Tile getLasTileParent() {
		if (_Tiles.Count < 2) return null;

		return _Tiles[_Tiles.Count-2];
	}

	public int getCount() {
		return _Tiles.Count;
	}

	public int getEffectiveCount() {
		return _EffectiveLength;
	}

	public bool isLegalChain() {
		return _Tiles.Count >= GameConnect.CHAIN_MIN_LIMIT;
	}

	/// <summary>
	/// An empty chain matches any tile.
	/// </summary>
	public bool matches(Tile otherTile) {
		int i = _Tiles.Count;
		while (--i >= 0) {
			if (!_Tiles [i].matches (otherTile))
				return false;
		}
		return true;
	}

	public bool containsHappee()
	{
		foreach (Tile tile in getTiles())
		{
			// Tests the whole special bits for equality, whereas getChainColor uses
			// specialMatches.
			if (tile.getSpecialBits() == TileBase.SPECIAL_BITS_HAPPEE)
			{
				return true;
			}
		}
		return false;
	}
}
