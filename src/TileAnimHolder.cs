/*
 * Lets other components reach a tile's TileAnimBase through this holder.
 */
using UnityEngine;

public class TileAnimHolder : MonoBehaviour
{
    public TileAnimBase _Tileanim;
}
