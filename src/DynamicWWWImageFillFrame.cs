/*
 * Variant whose setDepth only records depth, leaving image and frame depths unchanged.
 */
using UnityEngine;

public class DynamicWWWImageFillFrame : DynamicWWWImage
{
	public override void setDepth(int depth)
	{
		_Depth = depth;
	}
}
