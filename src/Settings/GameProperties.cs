/*
 * Wraps Properties to read key=value text from the Resources TextAsset named by path. Typed
 * getters parse on each read and fall back to a default or null when the key is missing or
 * unparseable. Save writes the set back to Assets/Resources/<path>.txt on the file system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Settings
{
	public class GameProperties
	{
		private const string PathFormat = "Assets/Resources/{0}.txt";

		private Properties properties;
		private string path;

		public GameProperties(string path)
		{
			this.path = path;
			LoadFile();
		}

		/// <summary>
		/// A new empty set is made first, so a reload drops old keys and a missing asset leaves the
		/// set empty.
		/// </summary>
		public void LoadFile()
		{
			properties = new Properties();

			//don't even attempt to load the properties file if it doesn't exist independent of platform
			var textAsset = Resources.Load<TextAsset>(path);
			if(textAsset == null)
			{
				Debug.Log(string.Format("Skip property because {0} file was not found", path));
				return;
			}

			using (TextReader reader = new StringReader(textAsset.text))
				properties.Load(reader);
		}

		public IEnumerable<string> PropertyNames
		{
			get { return properties.PropertyNames; }
		}

		public IDictionary<string, string> Export()
		{
			return properties.Export();
		}

		public void Set(string key, string value)
		{
			properties.Set(key, value);
		}

		/// <summary>
		/// File.CreateText overwrites the whole file, so the keys and comments not held in
		/// properties are lost.
		/// </summary>
		public virtual void Save(string header = null)
		{
			var path = string.Format(PathFormat, this.path);
			using (TextWriter writer = File.CreateText(path))
				properties.Save(writer, header);
		}

		public string GetStringProperty(string key)
		{
			return properties.GetProperty(key);
		}

		/// <summary>
		/// A missing key passes null to TryParse, which fails, so defVal comes back. The same
		/// happens for "abc" or for a number outside the long range.
		/// </summary>
		public long GetLongProperty(string key, long defVal)
		{
			long result;
			if (long.TryParse(properties.GetProperty(key), out result))
				return result;

			return defVal;
		}
		public int GetIntProperty(string key, int defVal)
		{
			int result;
			if (int.TryParse(properties.GetProperty(key), out result))
				return result;
			
			return defVal;
		}
		
		/// <summary>
		/// Returns null rather than a default, so callers can tell a missing key from a real value.
		/// </summary>
		public float? GetFloatProperty(string key)
		{
			float result;
			if (float.TryParse(properties.GetProperty(key), out result))
				return result;

			return null;
		}

		public bool? GetBoolProperty(string key)
		{
			bool result;
			if (bool.TryParse(properties.GetProperty(key), out result))
				return result;

			return null;
		}

        public bool GetBoolProperty(string key, bool defval)
        {
            bool result;
            if (bool.TryParse(properties.GetProperty(key), out result))
                return result;

            return defval;
        }
		
		/// <summary>
		/// Throws ArgumentException when T isn't an enum. An empty value or a name that Enum.Parse
		/// rejects yields null instead of throwing.
		/// </summary>
		public T? GetEnum<T>(string key, bool ignoreCase = false) where T : struct, IConvertible
		{
			if(!typeof(T).IsEnum)
			{
				throw new ArgumentException("T must be an enumerated type");
			}

			var stringValue = GetStringProperty(key);
			if (string.IsNullOrEmpty(stringValue))
			    return null;

			try
			{
				return (T) Enum.Parse(typeof(T), stringValue, ignoreCase);
			}
			catch (Exception)
			{
				return null;
			}
		}
	}
}
