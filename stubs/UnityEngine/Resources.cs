// Stand-in for Unity's UnityEngine.Resources and TextAsset (engine not available here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Assets by path under EngineHost.ResourcesRoot. In order: an asset the host registered
	/// (EngineHost.RegisterAsset); a text file (.txt, .json, .csv, .bytes, .xml) as a TextAsset;
	/// for GameObject, an untyped load or a Component type a blank placeholder prefab (one per
	/// path, named after the last path part; a component type is added to it); for other asset
	/// types (Sprite, Texture2D, AudioClip, ScriptableObject) a blank object of the type, if it
	/// has a parameterless constructor. A TextAsset with no file is null. With
	/// EngineHost.FillPlaceholders off, a missing prefab is null too.
	/// </summary>
	public static class Resources
	{
		private static readonly string[] _TextExtensions = { ".txt", ".json", ".csv", ".bytes", ".xml" };
		private static readonly Dictionary<string, Object> _Blanks = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null)
			{
				return null;
			}
			Type type = systemTypeInstance ?? typeof(Object);
			path = EngineHost.NormalizePath(path);
			Object registered = EngineHost.RegisteredAsset(path);
			if (registered != null)
			{
				Object fit = Fit(registered, type);
				if (fit != null)
				{
					return fit;
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				TextAsset text = LoadText(path);
				if (text != null || type == typeof(TextAsset))
				{
					return text;
				}
			}
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				return EngineHost.FillPlaceholders ? Placeholders.Prefab(path) : null;
			}
			if (typeof(Component).IsAssignableFrom(type))
			{
				return EngineHost.FillPlaceholders ? Placeholders.Prefab(path).GetComponent(type) : null;
			}
			return Blank(path, type);
		}

		private static Object Fit(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset))
			{
				return asset;
			}
			GameObject go = asset as GameObject;
			if (go is not null && typeof(Component).IsAssignableFrom(type))
			{
				return go.GetComponent(type);
			}
			Component c = asset as Component;
			if (c is not null && type == typeof(GameObject))
			{
				return c.gameObject;
			}
			return null;
		}

		/// <summary>A blank asset of the type, one per path and type; null if none can be made.</summary>
		private static Object Blank(string path, Type type)
		{
			string key = type.FullName + ":" + path;
			Object blank;
			if (_Blanks.TryGetValue(key, out blank) && blank != null)
			{
				return blank;
			}
			if (type.IsAbstract || !typeof(Object).IsAssignableFrom(type))
			{
				return null;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				blank = ScriptableObject.CreateInstance(type);
			}
			else if (type.GetConstructor(Type.EmptyTypes) != null)
			{
				blank = (Object)Activator.CreateInstance(type);
			}
			else
			{
				return null;
			}
			int slash = path.LastIndexOf('/');
			blank.name = slash < 0 ? path : path.Substring(slash + 1);
			_Blanks[key] = blank;
			return blank;
		}

		private static TextAsset LoadText(string path)
		{
			string root = EngineHost.ResourcesRoot;
			if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
			{
				return null;
			}
			foreach (string ext in _TextExtensions)
			{
				string file = FindFile(root, path + ext);
				if (file != null)
				{
					TextAsset asset = new TextAsset(File.ReadAllBytes(file));
					asset.name = Path.GetFileNameWithoutExtension(file);
					return asset;
				}
			}
			return null;
		}

		/// <summary>The file at the relative path; parts may differ in case, as on the device.</summary>
		private static string FindFile(string root, string relative)
		{
			string exact = Path.Combine(root, relative);
			if (File.Exists(exact))
			{
				return exact;
			}
			string[] parts = relative.Split('/');
			string cur = root;
			for (int i = 0; i < parts.Length; i++)
			{
				bool last = i == parts.Length - 1;
				string match = null;
				foreach (string entry in last ? Directory.EnumerateFiles(cur) : Directory.EnumerateDirectories(cur))
				{
					if (string.Equals(Path.GetFileName(entry), parts[i], StringComparison.OrdinalIgnoreCase))
					{
						match = entry;
						break;
					}
				}
				if (match == null)
				{
					return null;
				}
				cur = match;
			}
			return cur;
		}

		/// <summary>Done at once; the asset is there when the yield on it returns.</summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			ResourceRequest request = new ResourceRequest();
			request._Asset = Load(path, typeof(T));
			request._Progress = 1f;
			request._IsDone = true;
			return request;
		}

		internal static void Reset()
		{
			_Blanks.Clear();
		}
	}

	/// <summary>
	/// A text file from Resources: its raw bytes, and its text read as UTF-8.
	/// </summary>
	public class TextAsset : Object
	{
		private readonly byte[] _Bytes;

		public TextAsset() : this(new byte[0])
		{
		}

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? ""))
		{
		}

		internal TextAsset(byte[] bytes)
		{
			_Bytes = bytes;
		}

		public byte[] bytes { get { return _Bytes; } }

		public string text
		{
			get
			{
				int skip = _Bytes.Length >= 3 && _Bytes[0] == 0xEF && _Bytes[1] == 0xBB && _Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_Bytes, skip, _Bytes.Length - skip);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}
