/*
 * TileGraphics subclass that adds nothing and keeps all base behavior.
 */
using UnityEngine;

public class TileGraphicsSimple : TileGraphics
{
    
}
