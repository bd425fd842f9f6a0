/*
 * Contract for a game event with a type and a target transform, settable position, tile, collect
 * type and background, and a list of string data.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IBaseEvent
{
    string type { get; }
    Transform target { get; }

    Vector3 pos { get; set; }
    Tile tile { get; set; }
    TileBase.CollectType collectType { get; set; }
    GridCellBG background { get; set; }
    List<string> data { get; }
}
