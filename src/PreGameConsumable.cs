/*
 * Base for items used before a level starts: it stores the config entry and price, creates
 * concrete items by id, and drives a short intro animation. Subclass apply records the use and may
 * fill _Highlighted with affected tiles; updatePregameHighlight is then called repeatedly and
 * returns true once the animation is over, after tearing down the sprite and tile highlights.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class PreGameConsumable : InventoryItem
{
	protected const float	   END_SCALE = 3f;
	protected float			   _Duration = 2f;
	protected int 		  	   _Price;
	protected List<Tile>	   _Highlighted;
	protected UISprite		   _Sprite;
	protected Tweener		   _Tween;
	protected com.valnoza.config.generated.ConsumablesEntry		   _Conf;

	public PreGameConsumable(com.valnoza.config.generated.ConsumablesEntry e)
	{
		_Conf = e;
		_Price = e.PriceHC;
		
	}
		
	public virtual void apply(GameConnect game)
	{
		Achievements.instance.accumulateBy("USE_CONSUMABLE", _Conf.Id, 1);
	}

	public com.valnoza.config.generated.ConsumablesEntry getEntry()
	{
		return _Conf;
	}
	
	public override string getItemID()
	{
		return _Conf.Id;
	}
		
	//Factory-method to generate starting items.
	public static PreGameConsumable getNewItem( com.valnoza.config.generated.ConsumablesEntry e )
	{
		switch(e.Id)
		{
		case "grow": return new PreGrow(e);
		case "expandChorus": return new PreExpandChorus(e);
		case "happees": return new PreHappees(e);
		case "extraMoves": return new PreExtraMoves(e);
		default : return null;
		}
	}
	public virtual bool updatePregameHighlight()
	{
		// The first call creates the sprite under the UI root at scale zero, picks its sprite name
		// from the config icon (other icons keep the prefab default), starts a scale tween from 0
		// to END_SCALE over _Duration seconds, and returns false.
		if(_Sprite == null)
		{
			_Sprite = GameObject.Instantiate(Resources.Load<UISprite>("PregameBooster")) as UISprite;
			_Sprite.transform.parent = GlobalScope.UIRoot.transform;
			
			_Sprite.transform.localScale = Vector3.zero;
			_Sprite.transform.localPosition = Vector3.zero;
			switch(_Conf.IconGameBG)
			{
			case "pre_game_booster_02":
				_Sprite.spriteName = "boosterX2";break;
			case "pre_game_booster_03":
				_Sprite.spriteName = "boosterDoremi";break;
			case "pre_game_booster_05":
				_Sprite.spriteName = "boosterPlus5";break;
			}
			_Tween = new Tweener();
			_Tween.easeFromTo(Vector3.zero,Vector3.one*END_SCALE,_Duration, Easing.QuadEaseOut);
		}else if(_Tween.animating){
			_Tween.update(true);
			_Sprite.transform.localScale = _Tween.progression;
			// Alpha falls as scale rises: at scale 1.5 with END_SCALE 3, alpha is 0.5, reaching 0
			// at full size.
			_Sprite.alpha = 1-(_Tween.progression.x/END_SCALE);
			// Progress is mapped to -1..1, so the tile scale 1 + 0.3(1 - m²) is 1 at the start and
			// end and peaks at 1.3 halfway.
			float middlify = (_Tween.progressPct - .5f)*2;
			middlify = (1-(middlify*middlify))*.3f+ 1f;
			if(_Highlighted != null)
			{
				for(int i = 0; i < _Highlighted.Count; i ++)
				{
					_Highlighted[i].setScaleCenterPivot(middlify);
				}
			}
			
		}else{
			// Once the tween ends, cleanup runs and true is returned; a further call finds _Sprite
			// null and starts the animation again.
			destroyHighlights();
			return true;
		}
		return false;
	}
	public void destroyHighlights()
	{
		if(_Highlighted != null)
		{
			for(int i = 0; i < _Highlighted.Count; i ++)
			{
				_Highlighted[i].ResetToStatic();
			}
		}
		if(_Sprite != null && _Sprite.gameObject != null)	{	GameObject.Destroy(_Sprite.gameObject);	}
		
		_Highlighted = null;
		_Tween = null;
		_Sprite = null;
	}
}
