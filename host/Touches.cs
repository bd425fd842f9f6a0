using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns a path of screen points into the touch phases that the screen delivers, one a frame.
/// </summary>
public static class Touches
{
	const int FRAMES_BETWEEN_POINTS = 4;

	public static List<KeyValuePair<Vector2, TouchPhase>> Drag(IList<Vector2> points)
	{
		var steps = new List<KeyValuePair<Vector2, TouchPhase>>();
		steps.Add(new KeyValuePair<Vector2, TouchPhase>(points[0], TouchPhase.Began));
		for (int i = 1; i < points.Count; i++)
		{
			for (int f = 1; f <= FRAMES_BETWEEN_POINTS; f++)
			{
				Vector2 p = Vector2.Lerp(points[i - 1], points[i], f / (float)FRAMES_BETWEEN_POINTS);
				steps.Add(new KeyValuePair<Vector2, TouchPhase>(p, TouchPhase.Moved));
			}
		}
		steps.Add(new KeyValuePair<Vector2, TouchPhase>(points[points.Count - 1], TouchPhase.Ended));
		return steps;
	}
}
