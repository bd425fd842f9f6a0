using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// What the screen shows: the active objects with their screen position through the main camera,
/// each UILabel's text and each sprite's name, then the texts of the immediate-mode GUI. Also
/// finds an active object by its hierarchy path.
/// </summary>
public static class ScreenDump
{
	public static string Describe(string prefix)
	{
		var sb = new StringBuilder();
		Camera cam = Camera.main;
		foreach (GameObject root in EngineHost.Roots())
			Walk(root.transform, root.name, prefix ?? "", cam, sb);
		// What the OnGUI calls of the last frame showed over the scene (screen GUI lists only these).
		if ("GUI".StartsWith(prefix ?? ""))
			foreach (string text in GUI.HostShown)
				sb.Append("GUI \"" + (text ?? "").Replace("\n", "\\n") + "\"\n");
		return sb.ToString();
	}

	static void Walk(Transform t, string path, string prefix, Camera cam, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
			return;
		if (path.StartsWith(prefix) || prefix.StartsWith(path))
		{
			if (path.StartsWith(prefix))
			{
				sb.Append(path);
				if (cam != null)
				{
					Vector3 p = cam.WorldToScreenPoint(t.position);
					sb.Append(string.Format(CultureInfo.InvariantCulture, " @({0:0},{1:0})", p.x, p.y));
				}
				UILabel label = t.GetComponent<UILabel>();
				if (label != null && !string.IsNullOrEmpty(label.text))
					sb.Append(" label=\"" + label.text.Replace("\n", "\\n") + "\"");
				UISprite sprite = t.GetComponent<UISprite>();
				if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
					sb.Append(" sprite=" + sprite.spriteName);
				sb.Append('\n');
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				Walk(c, path + "/" + c.name, prefix, cam, sb);
			}
		}
	}

	public static GameObject FindByPath(string path)
	{
		foreach (GameObject root in EngineHost.Roots())
		{
			if (root.name == path && root.activeInHierarchy)
				return root;
			if (path.StartsWith(root.name + "/"))
			{
				Transform t = root.transform.Find(path.Substring(root.name.Length + 1));
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
		}
		return null;
	}
}
