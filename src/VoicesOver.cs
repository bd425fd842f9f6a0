/*
 * Plays voice-over clips loaded from Resources through one AudioSource: either a random numbered
 * line for a tile colour or a named in-game message. map ties each colour bit value, as a string,
 * or message name to an entry holding a folder name, a variant count and a cache of loaded clips
 * keyed by resource path. Awake fills map, preloads some clips into those caches and then
 * publishes Instance. The play methods load on a cache miss and store the clip for reuse.
 */
using System.Collections.Generic;
using UnityEngine;

	public class VoicesOver : MonoBehaviour
	{
		private const string FORMAT_AUDIO_PATH = "Sounds/VoicesOver/{0}/{1}";
		private const int PRELOAD_LIMIT = 4;

		public static VoicesOver Instance;

		public AudioSource AudioSource;

		private bool logEnabled;

		private Dictionary <string, VoicesOverInfo> map = new Dictionary<string, VoicesOverInfo>();

		void Awake()
		{
			map.Add(TileBase.COLOR_BITS_RED.ToString(), new VoicesOverInfo("Alegretto", 8));
			map.Add(TileBase.COLOR_BITS_BLUE.ToString(), new VoicesOverInfo("Serena", 9));
			map.Add(TileBase.COLOR_BITS_YELLOW.ToString(), new VoicesOverInfo("Jingle", 13));
			map.Add(TileBase.COLOR_BITS_GREEN.ToString(), new VoicesOverInfo("SirAdaggio", 13));
			map.Add(TileBase.COLOR_BITS_PURPLE.ToString(), new VoicesOverInfo("Strady", 10));

			map.Add("Bravo", new VoicesOverInfo("Bravo", 1));
			map.Add("SmoothMoves", new VoicesOverInfo("SmoothMoves", 1));
			map.Add("Groovy", new VoicesOverInfo("Groovy", 1));
			map.Add("SoundsGreat", new VoicesOverInfo("SoundsGreat", 1));
			map.Add("Encore", new VoicesOverInfo("Encore", 1));

			foreach (var key in map.Keys)
			{
				var info = map[key];
				string path = null;
				AudioClip clip = null;
				// Message entries have one clip. Colour entries make the lesser of count plus one
				// and PRELOAD_LIMIT random picks, which may repeat, so at most 4 distinct variants
				// get cached.
				if (info.count == 1)
				{
					// Every message name is already in map, so this lookup never adds to map while
					// its keys are being enumerated, which would throw.
					clip = GetAudioClipByMessageName(info.name, out path, out info);
					if (clip != null)
					{
						info.clipsCache[path] = clip;
					}
				}
				else
				{
					for (int i = 0; i <= info.count; i++)
					{
						if (i >= PRELOAD_LIMIT)
						{
							break;
						}
						// Keys of entries with a count above 1 must be numeric colour bits, since
						// int.Parse throws on anything else.
						clip = GetAudioClipByBit(int.Parse(key), out path, out info);
						if (clip != null)
						{
							info.clipsCache[path] = clip;
						}
					}
				}
			}
			
			Instance = this;
		}

		/// <summary>
		/// Does nothing while sound effects are off. An unknown bit yields a null clip and logs a
		/// missing entry with a null path.
		/// </summary>
		public void PlayByBit(int bit)
		{
			if (GameSettings.SFXOn)
			{
				string path = null;
				VoicesOverInfo info = null;
				AudioClip audioClip = GetAudioClipByBit(bit, out path, out info);
				if (audioClip != null)
				{
					info.clipsCache[path] = audioClip;
					PlayClip(audioClip);
					Log("PLAY clip=" + path);
				}
				else
				{
					Log("MISSING clip=" + path);
				}
			}
		}

		public void PlayMessage(string name)
		{
			if (GameSettings.SFXOn)
			{
				string path = null;
				VoicesOverInfo info = null;
				AudioClip audioClip = GetAudioClipByMessageName(name, out path, out info);
				if (audioClip != null)
				{
					info.clipsCache[path] = audioClip;
					PlayClip(audioClip);
					Log("PLAY clip=" + path);
				}
				else
				{
					Log("MISSING clip=" + path);
				}
			}
		}

		/// <summary>
		/// The path uses the InGameMessages folder. A name not yet in map is added with count 1, so
		/// map grows with each new message played. This method does not cache what it loads; its
		/// callers store the clip.
		/// </summary>
		private AudioClip GetAudioClipByMessageName(string name, out string path, out VoicesOverInfo info)
		{
			path = string.Format(FORMAT_AUDIO_PATH, new object[] { "InGameMessages", name });
			AudioClip audioClip = null;

			if (!map.TryGetValue(name, out info))
			{
				info = new VoicesOverInfo(name, 1);
				map.Add(name, info);
			}

			if (info.clipsCache.ContainsKey(path))
			{
				audioClip = info.clipsCache[path];
				Log("CACHE clip=" + path);
			}
			else
			{
				audioClip = Resources.Load(path) as AudioClip;
			}

			return audioClip;
		}

		private AudioClip GetAudioClipByBit(int bit, out string path, out VoicesOverInfo info)
		{
			path = null;

			if (map.TryGetValue(bit.ToString(), out info))
			{
				// Random.Range with int bounds excludes the upper one, so index runs from 1 to
				// count. Example: count 8 gives paths ending in /1 through /8.
				int index = Random.Range(0, info.count) + 1;
				path = string.Format(FORMAT_AUDIO_PATH, new object[] { info.name, index });

				AudioClip audioClip = null;
				if (info.clipsCache.ContainsKey(path))
				{
					audioClip = info.clipsCache[path];
					Log("CACHE clip=" + path);
				}
				else
				{
					audioClip = Resources.Load(path) as AudioClip;
				}

				return audioClip;
			}

			return null;
		}

		private void PlayClip(AudioClip audioClip)
		{
			// Replacing the clip and calling Play cuts off any line already playing.
			AudioSource.volume = 1f;
			AudioSource.clip = audioClip;
			AudioSource.Play();
		}

		public class VoicesOverInfo
		{
			public VoicesOverInfo(string name, int count = 1)
			{
				this.name = name;
				this.count = count;
				// The cache capacity matches the number of variants.
				this.clipsCache = new Dictionary<string, AudioClip>(count);
			}

			public string name { get; protected set; }
			public int count { get; protected set; }
			public Dictionary<string, AudioClip> clipsCache { get; set; }
		}

		/// <summary>
		/// Messages are written with LogError, so they appear as errors when logging is enabled.
		/// </summary>
		private void Log(string message)
		{
			if (logEnabled)
			{
				Debug.LogError(message);
			}
		}
	}
