/*
 * Reads build metadata from a JSON text asset in Resources and exposes its fields as static
 * strings. LoadManifest must run first. Until it succeeds, loaded is false, and every getter logs
 * a warning and returns an empty string.
 */
using UnityEngine;

using SimpleJSON;


namespace BuildMachine
{
    public class BuildManifest
    {

        private const string MANIFEST_FILE = "UnityCloudBuildManifest.json";



        /// <summary>
        /// Starts as an empty node so loaded reads false before any load.
        /// </summary>
        private static JSONNode data = new JSONNode();
        /// <summary>
        /// Reads the resource only while nothing is loaded, so repeat calls after a successful load
        /// do not parse the file again.
        /// </summary>
        public static void LoadManifest()
        {
            if (!loaded)
            {
                TextAsset file = Resources.Load(MANIFEST_FILE) as TextAsset;

                if (file != null)
                {
                    data = JSONNode.Parse(file.text);

                    if (data == null)
                        Debug.LogError("BuildManifest: Could not parse JSON ");

					Debug.Log("BuildManifest: File Loaded: " + MANIFEST_FILE + " Data: " + data);

                    return;
                }
            }

            Debug.LogWarning("BuildManifest: Could Not Load data");
        }


        public static bool loaded
        {
            get
            {
                // Any parsed object with at least one key counts as loaded; an empty JSON object
                // does not.
                return (data.Count > 0) ? true : false;
            }
        }




        public static string buildNumber
        {
            get
            {
                return getValue("buildNumber");
            }
        }

        public static string unityVersion
        {
            get
            {
                return getValue("unityVersion");
            }
        }

        public static string xcodeVersion
        {
            get
            {
                return getValue("xcodeVersion");
            }
        }

        public static string scmBranch
        {
            get
            {
                return getValue("scmBranch");
            }
        }

        public static string scmCommitId
        {
            get
            {
                return getValue("scmCommitId");
            }
        }




        /// <summary>
        /// Returns the key's value through the JSON library's string conversion. It gives an empty
        /// string and a warning when nothing is loaded or the key is absent.
        /// </summary>
        private static string getValue(string key)
        {
            if (!loaded)
            {
                Debug.LogWarning("BuildManifest: Data Not Loaded");
                return string.Empty;
            }

            if (data[key] == null)
            {
                Debug.LogWarning("BuildManifest: Could Not Find key: " + key);
                return string.Empty;
            }

            return data[key];
        }
    }
}
