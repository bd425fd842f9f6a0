/*
 * Turns a level's drop-rate table into a lookup array for weighted random tile choice.
 * generateTileInitProbs rebuilds the array when the difficulty flags change, adjusting objective
 * weights and writing each key as many times as its weight, colours first. Colour draws index only
 * the colour prefix, while type draws use the whole array. initTileByPercentage combines one draw
 * of each to initialise a tile. generateTileInitProbs must run before any draw, since the array
 * and the sums start empty.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.valnoza.config;
using UnityEngine;

namespace com.valnoza.config.generated {
public class DropRateHandler
{
	private DropRatesEntry _Entry;
    private int[] _TileInitProbs;
	private int _LastDifficultyFlag = 0;
	private Dictionary<int, int> _ColorProbabilities;
	private Dictionary<int, int> _AllProbabilities;
	private Dictionary<int, int> _TempDropratesFromLevelInfo;
	private int _AllProbabilitySum = 0;
	private int _ColorsProbabilitySum = 0;

	/// <summary>
	/// Read from the first tuning entry when the handler is created.
	/// </summary>
	private int _ObjectiveDecrease = Config.Instance.TuningManager.All[0].DifficultyDecreasePct;
	private int _ObjectiveIncrease = Config.Instance.TuningManager.All[0].DifficultyIncreasePct;
	private int _ObjectiveBits = 1;

	public DropRateHandler(Dictionary<int, int> dropRates, int objectiveBits)
	{
		_TempDropratesFromLevelInfo = dropRates;
		_ObjectiveBits = objectiveBits;
	}

    private int getDifficultyFlag(bool harder, bool easier) {
        // Bit 1 marks harder and bit 2 easier; both set gives 3.
        return (harder ? 1 : 0) | (easier ? 2 : 0);
    }

    public void generateTileInitProbs(bool harder, bool easier) {
        int difficultyFlag = getDifficultyFlag(harder, easier);

        bool flagChanged = _LastDifficultyFlag != difficultyFlag;
        _LastDifficultyFlag = difficultyFlag;

        // if we haven't switched difficulty, no need to re-generate initProbs
        if(!flagChanged && _AllProbabilities != null) {
            return;
        }    

        generateInitialRates();

		_ColorsProbabilitySum = 0;
        _AllProbabilitySum = 0;

		// The keys are copied so the dictionary can be written while iterating.
		List<int> tileTypes = new List<int>(_AllProbabilities.Keys);
		foreach(int anID in tileTypes) {
			int cnt = _AllProbabilities[anID];

			// Keys sharing a bit with the objective mask are adjusted: weight 10 with a decrease
			// of 4 becomes 6 when harder, floored at 0. Easier adds the increase, and both can
			// apply. The colour dictionary's indexer adds the key if it is absent.
			if((anID & _ObjectiveBits) > 0) {
				if(harder)
					cnt = Mathf.Max(cnt - _ObjectiveDecrease, 0);

				if(easier)
					cnt = cnt + _ObjectiveIncrease;

				_AllProbabilities[anID] = cnt;
				
				_ColorProbabilities[anID] = cnt;
			}

            if ((anID & TileBase.COLOR_ALL) != 0) {
                _ColorsProbabilitySum += cnt;
            }

            _AllProbabilitySum += cnt;
		}
        // The array length equals the total weight; the existing array is reused when that total
        // is unchanged.
        if (_TileInitProbs == null || _TileInitProbs.Length != _AllProbabilitySum) {
            _TileInitProbs = new int[_AllProbabilitySum];
        }

        int idx = 0;
        // Colour entries first, then the rest, so colours fill the front of the table.
        for (int pass = 0; pass < 2; pass++) {
            // Pass 0 writes keys with colour bits and pass 1 the rest: red 3, blue 2 and a special
            // of weight 1 give red, red, red, blue, blue, special, with colours in dictionary
            // enumeration order.
            foreach (KeyValuePair<int, int> kvp in _AllProbabilities) {
                if (((kvp.Key & TileBase.COLOR_ALL) != 0) != (pass == 0)) {
                    continue;
                }
                int tc = 0;
                // tc++ < Value writes exactly Value copies, and a weight of 0 writes none.
                while (tc++ < kvp.Value) {
                    _TileInitProbs[idx++] = kvp.Key;
                }
            }
        }

        if (idx < _TileInitProbs.Length) {
            Debug.LogError(" not enough tile types to fill propability array ?!?!");
        }
    }

    private void generateInitialRates() {
		if(_AllProbabilities == null) {
        	_AllProbabilities = new Dictionary<int, int>();
			_ColorProbabilities = new Dictionary<int, int>();
		} else {
        	_AllProbabilities.Clear();
			_ColorProbabilities.Clear();
		}

        foreach (KeyValuePair<int, int> kvp in _TempDropratesFromLevelInfo) {
            _AllProbabilities.Add(kvp.Key, kvp.Value);
			// Keys up to COLOR_BITS_LAST also seed the colour-only dictionary exposed by
			// tileInitProbsByColor.
			if(kvp.Key <= TileBase.COLOR_BITS_LAST) {
				_ColorProbabilities.Add(kvp.Key, kvp.Value);
			}
        }
    }

	public int getRandomTileColorFromDroprates() {
        // Integer Range excludes its maximum, so with a colour sum of 5 the index is 0 to 4 and
        // lands only in the colour prefix.
        int prob = UnityEngine.Random.Range(0, _ColorsProbabilitySum);

        return _TileInitProbs[prob];
	}

    public int getRandomTileTypeFromDroprates() {
        int prob = UnityEngine.Random.Range(0, _AllProbabilitySum);

        return _TileInitProbs[prob];
    }

    /// <summary>
    /// Colour and type are drawn separately; colour picks and disallowed specials both end up as
    /// SPECIAL_BITS_NONE.
    /// </summary>
    public void initTileByPercentage(Tile t) {
        int type = getRandomTileTypeFromDroprates();
        int color = getRandomTileColorFromDroprates();

        if((type & TileBase.COLOR_ALL) == 0) { // not a color tile, it is a special
            if(!GameScoreManager.shouldRandomSpawnSpecial(type)) { // special not allowed to spawn, use a normal tile
                type = TileBase.SPECIAL_BITS_NONE;
            }
        } else { //is it a color tile
            type = TileBase.SPECIAL_BITS_NONE; //only init normal color tiles
        }

        // The position comes from the tile itself, so only its colour and type change.
        t.init(t.getX(), t.getY(), color, type);
    }

	public Dictionary<int, int> tileInitProbsByColor {
		get { 
			return _ColorProbabilities;
		}
	}

	public static string debugProbs(Dictionary<int, int> d) {
		var tileColors = Config.Instance.TileColorsManager;

		StringBuilder sb = new StringBuilder ();
		foreach(var i in d) {
			// Every key must resolve through FindByBits; the trailing comma and space are trimmed
			// afterwards.
			string name = tileColors.FindByBits(i.Key).Id;

			sb.Append(name).Append(":").Append(i.Value).Append(", ");
		}
		string rstr = sb.ToString();
		rstr = rstr.TrimEnd(new char[] { ',', ' ' } );
		return rstr;
	}
}

}
