/*
 * Rewrites the level JSON files inside the project. On Start it loads each Levels/Level_N text
 * resource for every id from fromLevel to toLevel inclusive. Each file is round-tripped through
 * MiniJSON, several fixed item names are renamed, and the result is written back under
 * Assets/Resources.
 */
using MiniJSON;
using System.IO;
using UnityEngine;

public class LevelsJsonModifier : MonoBehaviour
{
    public int fromLevel;
    public int toLevel = 150;

    // Use this for initialization
    void Start()
    {
        for (int i = fromLevel; i <= toLevel; ++i)
        {
            TextAsset asset;
            string text;

            Debug.Log("Processing JSON for level id " + i + "...");

            asset = Resources.Load<TextAsset>("Levels/Level_" + i);

            // A missing or empty level is logged and skipped, so gaps in the id range don't stop
            // the run.
            if (asset == null || string.IsNullOrEmpty(asset.text))
            {
                Debug.LogError("JSON for level id " + i + " was null ");
                continue;
            }

            // Deserializing and then serializing again re-emits the level in MiniJSON's own
            // formatting before any names are changed.
            var dict = Json.Deserialize(asset.text);
            string json = Json.Serialize(dict);

            // These are plain substring replacements over the whole text, so any key or value that
            // merely contains an old name is also changed.
            json = Replace(json, "maraca", "mic");
            json = Replace(json, "harp", "discoball");
            json = Replace(json, "drums", "applause");
            json = Replace(json, "magicDustTriangle", "notes");
            json = Replace(json, "trumpetCleanser", "soundbox");
            json = Replace(json, "totemRattle", "soundwave");
            json = Replace(json, "bubbleToHappee", "spots");

            // The relative path is resolved against the working directory, which is the project
            // root when this runs in the editor.
            File.WriteAllText("Assets/Resources/Levels/Level_" + i + ".json", json);

            Debug.Log("JSON for level id " + i + " saved ok");
        }

        Debug.Log("ALL DONE");
    }

    string Replace(string text, string s1, string s2)
    {
        while (text.IndexOf(s1) != -1)
        {
            text = text.Replace(s1, s2);
        }
        return text;
    }
}
