/*
 * Abstract contract for a chain that reports a tile type and a count.
 */
using UnityEngine;

public abstract class ChainBase
{
	public abstract int getTileType();
	public abstract int getCount();
}
