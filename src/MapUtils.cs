/*
 * Lists every Map enum value and picks the current map from the number GameConnect reports.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public static class MapUtils {
	
	static List<Map> allMaps;
	static MapUtils() {
		allMaps = Enum.GetValues(typeof(Map)).Cast<Map>().ToList();
	}
	
	/// <summary>
	/// Returns one shared list, so changes by a caller are seen by all.
	/// </summary>
	public static List<Map> Get() {
		return allMaps;
	}

    public static Map GetCurrentMap()
    {
        int mapNumber = GameConnect.GetMapNumber();

        Map currentMap = Map.Classic;

        foreach(Map map in MapUtils.Get())
        {            
            if(mapNumber.Equals((int)map))
            {                
                currentMap = map;
                break;
            }
        }

        // A number with no matching value stays Classic; any match above 4 becomes Reggae.
        if ((int)currentMap > 4)
        {
            currentMap = Map.Reggae;
        }

        return currentMap;
    }
}
