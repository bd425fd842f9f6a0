/*
 * Shows a remote image in a UITexture with a frame sprite, caching downloads at two levels. A
 * static dictionary shared by all instances holds textures for the session. PlayerPrefs keeps a
 * base64 PNG under the URL key, with width, height and day-of-year under suffixed keys, reused for
 * a limited number of days. loadImage stores the URL and starts the load coroutine, which tries
 * the session cache, then fresh prefs, and otherwise downloads, stores in both caches and assigns
 * the texture.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class DynamicWWWImage : MonoBehaviour
{
	protected const int STARTING_DEPTH = 200;
	protected const int PREFS_UPDATING_INTERVAL = 10; // Days
	protected const bool USE_PREFS_SAVING = true;
	protected const bool USE_MEMCACHE_SAVING = true;

	/// <summary>
	/// Keys are URLs; entries are added only after a successful download, never from a prefs hit.
	/// </summary>
	public static Dictionary<string, Texture2D> _SessionCache =  new Dictionary<string, Texture2D>();
	
	public UITexture _Image;
	public UISprite _Frame;
	public Texture2D _SinglePlayerTextureRef;
	public Texture2D _TextureRef;
	protected Texture2D _Texture;

	public string _Url = string.Empty;
	
	protected int _Depth = STARTING_DEPTH;

	private void Awake()
	{
		if (_Frame == null)
		{
			// Falls back to a child named "Frame" when the sprite is not assigned in the
			// inspector.
			_Frame = transform.FindChild("Frame").GetComponent<UISprite>();
		}
	}

	public void loadImage(string url)
	{
		_Url = url;
		// A null or empty URL logs an error and starts no coroutine, but _Url is still
		// overwritten.
		if (_Url != null && _Url != string.Empty)
		{
			StartCoroutine(load());
		}
		else
		{
			Debug.LogError("DynamicWWWImage::Cant Start Loading URL Empty");	
		}
	}

	public void loadSinglePlayerImage()
	{
		_Image.mainTexture = _SinglePlayerTextureRef;
		setDepth(STARTING_DEPTH);
	}

	public virtual void setDepth(int depth)
	{
		_Depth = depth;
		_Image.depth = _Depth;
		// Keeps the frame one depth above the image so it draws over it.
		_Frame.depth = _Depth + 1;
	}
	
	protected IEnumerator load()
	{
		bool success = false;
		
		// First check local session cache.
		if (_SessionCache.TryGetValue(_Url, out _Texture))
		{
			_Image.mainTexture = _Texture;
			success = true;
		}
		// Second check PREFS for set period of time (PREFS_UPDATING_INTERVAL)
		else if (PlayerPrefs.HasKey(_Url))
		{
			// A missing day key reads as 0, so on most days the entry counts as stale.
			int savedDay = PlayerPrefs.GetInt(_Url + "_t", 0);
			
			int nowDay = System.DateTime.Now.DayOfYear;
			// The second test treats a saved day later than today as a year rollover. Example with
			// interval 10: saved 100 stays fresh through day 110 and is stale from 111; saved 360
			// on day 3 is stale.
			bool isOldEnough = nowDay > (savedDay + PREFS_UPDATING_INTERVAL) || nowDay < savedDay;
			
			if(!isOldEnough)
			{
				// A prefs hit is decoded on every call because it is not copied into the session
				// cache.
				_Texture = retriveTextureFromCache(_Url);
				_Image.mainTexture = _Texture;
				success = true;
			}
		}

		if (!success)
		{
			string url = _Url;
			WWW www = new WWW(url);
			
			yield return www;
			
			bool wwwNoError = string.IsNullOrEmpty(www.error);
			Texture2D tex = null;
			if (!wwwNoError)
			{
				Debug.LogWarning("DynamicWWWImage::WWW ERROR: " + www.error + " URL " + www.url);
			}
			else
			{
				// Detect "standard" server error image.
				tex = www.texture;
				// An 8x8 result is treated like a failed request: not cached, not saved to prefs
				// and not shown.
				wwwNoError = !(tex.width == 8 && tex.height == 8);
			}
			
			if(!_SessionCache.ContainsKey( url ) && wwwNoError)
			{
				_SessionCache.Add (url, tex);
			}
			
			if (wwwNoError)
			{
				byte[] texBytes = tex.EncodeToPNG();
				string temp = Convert.ToBase64String(texBytes);
				
				// Save base64 texture, texture dims and timestamp
				PlayerPrefs.SetString(url, temp);
				// Dimension and day keys use the URL plus "_w", "_h" and "_t";
				// retriveTextureFromCache and the freshness check read them back.
				PlayerPrefs.SetInt(url + "_w", tex.width);
				PlayerPrefs.SetInt(url + "_h", tex.height);
				PlayerPrefs.SetInt(url + "_t", System.DateTime.Now.DayOfYear);
			}
			
			try
			{
				if (wwwNoError)
				{
					Debug.Log("DynamicWWWImage::Success image loaded from url: " + _Url);
					_Image.mainTexture = tex;
				}
				else
				{
					Debug.LogWarning("DynamicWWWImage::Could not set image from url: " + _Url);
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("DynamicWWWImage::Exception " + e.Message);
			}
		}
		else
		{
			Debug.Log("DynamicWWWImage::Cache: " + _Url);
		}
	}

	public Texture2D retriveTextureFromCache(string savedImageName)
	{
		string savedTextureString = PlayerPrefs.GetString(savedImageName);
		int Tex_Width = PlayerPrefs.GetInt(savedImageName + "_w");
		int Tex_Height = PlayerPrefs.GetInt(savedImageName + "_h");
		byte[] itemBGBytes = Convert.FromBase64String(savedTextureString);
		// The stored size only creates the initial texture; LoadImage then replaces its contents,
		// size and format with the decoded PNG.
		Texture2D bgImage = new Texture2D(Tex_Width, Tex_Height, TextureFormat.RGB24, false);
		bgImage.LoadImage(itemBGBytes);
		return bgImage;
	}

	[ContextMenu("Load")]
	private void testLoad()
	{
		StartCoroutine(load());
	}
}
