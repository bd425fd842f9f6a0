using UnityEngine;
using com.valnoza.config.generated;
using com.valnoza.services;
using com.valnoza.services.account;
using SimpleJSON;

/**
 * Handles a Get Config patch.
 */
public static class ConfigPatch
{
	private static readonly JSONNode TEST_PATCH = JSON.Parse( "{\"config_patch\" : \"{\"update\" : true, \"shop\" : [ \"item1\", \"item2\"], \"config\" : [  { \"level\" : 63, \"moves\" : 12, \"goals\" : [ { \"BLUE\" : 0} ] }, { \"level\" : 7, \"moves\" : 0, \"goals\" : [ { \"GRUMPY\" : 3 }, { \"PURPLE\" : 0 }, { \"RED\" : 3 }, { \"GREEN\" : 3 } ] }, { \"level\" : 0, \"moves\" : 0, \"drops\" : [ { \"BLUE\" : 0 }, { \"GREEN\" : 33 } ] } ] }\"}");

	public static bool TEST { get; set; }
	
	/// <summary>
	/// Only acts when the response is a GetConfigResponse; any other response type is ignored
	/// without a log.
	/// </summary>
	public static void handleConfigPatch(ServiceResponse response)
	{
		GetConfigResponse r = response as GetConfigResponse;
		if(r != null)
		{
			// Get the patch list as the full vesrion should be stored on the server.

			if(TEST)
			{
				r._PatchNode = TEST_PATCH;
			}

			// An absent, empty or "{}" patch is treated as no patch. The value is itself a JSON
			// string, so it is parsed a second time below.
			if(r._PatchNode != null && r._PatchNode["config_patch"] != null && r._PatchNode["config_patch"].Value.Trim() != string.Empty && r._PatchNode["config_patch"].Value.Trim() != "{}")
			{
				JSONNode patches = JSON.Parse(r._PatchNode["config_patch"]);
				JSONNode update = patches["update"];
				JSONNode levelPatches = patches["config"];

				Debug.Log ("Get Config Success: " + r._PatchNode.ToString());

				// The client is flagged old before the level patches are applied, and those
				// patches are still applied afterwards.
				if(update.AsBool == true)
				{
					GeneralManager.MarkClientOld();
					GeneralManager.ShowOldClientPopup();
				}

				// WE got a new config patch here, lets analyse it.
				for(int i = 0; i < levelPatches.Count; ++i)
				{
					JSONNode patch = levelPatches[i];
					
					int id = patch["level"].AsInt;
					// -100 is the no-change marker, so a patch may still set moves to any real
					// value such as -1.
					int moves = -100;//incase we want to update other moves say 63 to -1 we set -100 to no change
					if(patch["moves"] != null)
					{
						moves = patch["moves"].AsInt;
					}
					
					// Goals and drops may each be missing from a patch entry; both are passed
					// through as given.
					LevelPatchData data = new LevelPatchData(id, moves, patch["goals"].AsArray, patch["drops"].AsArray);
					
					LevelInfo level = GeneralManager.GetLevelInfo(data.id);
					level.patch(data);
				}
			}
			else
			{
				Debug.Log ("Get Config Success: Patch file Empty");
			}
		}
	}
}
