using UnityEngine;
using System.Linq;


public static class Tools2D
{
	/// <summary>
	/// s and t are the fractions along each segment, and a hit needs both in [0,1]. Parallel or
	/// collinear segments make the denominator 0. The result is then NaN or infinity, which fails
	/// the range test, so null is returned.
	/// </summary>
	public static Vector2? lineSegmentsIntersectPos(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
	    var s1X = p1.x - p0.x;
	    var s1Y = p1.y - p0.y;
	    var s2X = p3.x - p2.x;
	    var s2Y = p3.y - p2.y;
	
	    var s = (-s1Y * (p0.x - p2.x) + s1X * (p0.y - p2.y)) / (-s2X * s1Y + s1X * s2Y);
	    var t = (s2X * (p0.y - p2.y) - s2Y * (p0.x - p2.x)) / (-s2X * s1Y + s1X * s2Y);
	
	    if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
	    {
			// This is p0 + t*s1. For (0,0)-(2,2) against (0,2)-(2,0), s = t = 0.5, giving (1,1).
			return new Vector2(p0.x + (t * s1X), p0.y + (t * s1Y));
	    }
	    
	    return null; // No collision
	}
	
	public static float[] quadratic(float a, float b, float c) {
		// A negative discriminant makes Sqrt return NaN, so both roots are NaN, and a = 0 divides
		// by zero. For a=1, b=-3, c=2 the result is {1, 2}.
		float discriminant = Mathf.Sqrt((b * b) - (4 * (a * c)));
		
		//get the upper side of the equation
		float upper1 = -b - discriminant;
		float upper2 = -b + discriminant;
		float down = 2 * a;
		
		//now solve it and return it in an array
		float[] results = { upper1 / down, upper2 / down };
		return results;
	}

	public static bool lineSegmentsIntersect(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3)
	{
	    var s1X = p1.x - p0.x;
	    var s1Y = p1.y - p0.y;
	    var s2X = p3.x - p2.x;
	    var s2Y = p3.y - p2.y;
	
	    var s = (-s1Y * (p0.x - p2.x) + s1X * (p0.y - p2.y)) / (-s2X * s1Y + s1X * s2Y);
	    var t = (s2X * (p0.y - p2.y) - s2Y * (p0.x - p2.x)) / (-s2X * s1Y + s1X * s2Y);
	
	    if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
	    {
	        return true;
	    }
	    
	    return false; // No collision
    }
    
    public static Vector2? lineSegmentsIntersectPos(int x0, int y0, int x1, int y1,  int x2, int y2, int x3, int y3)
	{
	    // Deltas are held as float so the divisions below are not integer divisions.
	    float s1X = x1 - x0;
	    float s1Y = y1 - y0;
	    float s2X = x3 - x2;
	    float s2Y = y3 - y2;
	
	    var s = (-s1Y * (x0 - x2) + s1X * (y0 - y2)) / (-s2X * s1Y + s1X * s2Y);
	    var t = (s2X * (y0 - y2) - s2Y * (x0 - x2)) / (-s2X * s1Y + s1X * s2Y);
	
	    if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
	    {
			return new Vector2(x0 + (t * s1X), y0 + (t * s1Y));
	    }
	    
	    return null; // No collision
	}

	public static bool lineSegmentsIntersect(int x0, int y0, int x1, int y1,  int x2, int y2, int x3, int y3)
	{
	    float s1X = x1 - x0;
	    float s1Y = y1 - y0;
	    float s2X = x3 - x2;
	    float s2Y = y3 - y2;
	
	    var s = (-s1Y * (x0 - x2) + s1X * (y0 - y2)) / (-s2X * s1Y + s1X * s2Y);
	    var t = (s2X * (y0 - y2) - s2Y * (x0 - x2)) / (-s2X * s1Y + s1X * s2Y);
	
	    if (s >= 0 && s <= 1 && t >= 0 && t <= 1)
	    {
	        return true;
	    }
	    
	    return false; // No collision
    }
    
    //check to see if a point is left or right of a line segment
    public static bool isLeft(Vector2 start, Vector2 end, Vector2 point)
    {
    	// true = point left
    	// false = point right
    	return ((end.x - start.x) * (point.y - start.y) - (end.y - start.y) * (point.x - start.x) > 0)? true : false;
    }
    
    public static Vector2 project2(Vector2 A, Vector2 B, Vector2 Vb) {
    
    	var Va = Vb.normalized;
    	
		// Projects A onto the line through B along Vb. The length of Vb does not matter.
		return B + (Vector2.Dot(A - B, Va) * Va);
    }
    
    //returns a point projected onto a line defined by two points
    public static Vector2 project1(Vector2 line1, Vector2 line2, Vector2 toProject) {
    	// Slope form: a vertical line (equal x) gives an infinite m and a NaN point.
    	float m = (line2.y-line1.y)/(line2.x-line1.x);
    	float b = line1.y-(m*line1.x);    	
    	float x = (m * toProject.y + toProject.x - m*b)/(m*m+1);
    	float y = (m*m*toProject.y + m*toProject.x+b)/(m*m+1);
    	return new Vector2(x,y); 
    }
    
    //calculates the cos between vectors
	public static float cosBetweenVectors(Vector2 first, Vector2 second) {
		// The exact ==1 check only skips normalizing vectors that are already unit length.
		var Va = first.sqrMagnitude == 1 ? first : first.normalized;
		var Vb = second.sqrMagnitude == 1 ? second : second.normalized;
		return Vector2.Dot(Va, Vb);
	}
	
	//returns the radians between a pair of vectors
	public static float radiansBetweenVectors(Vector2 first, Vector2 second) {
		// The result lies in [0, π] and carries no turn direction.
		return Mathf.Acos(cosBetweenVectors(first, second));
	}
	
	//determine if a point is parallel to a line segment (in bounds)
	public static bool parallelToLineSeg(Vector2 point, Vector2 start, Vector2 end) {
		Vector2 AB = end - start;
		Vector2 AC = point - start;
		Vector2 BC = point - end;
		// True when the point's projection falls between start and end, ends included.
		if(Vector2.Dot(BC, AB) <= 0 && Vector2.Dot(AC,AB) >= 0) return true;
		else return false;
	}
	
	//find the distance from a point to a line
	public static double distanceFromPointToLine(Vector2 point, Vector2 l1, Vector2 l2) {
		// This is the distance to the infinite line, not the segment. For point (0,1) and line
		// (0,0)-(2,0): |2*(0-1) - 0| / 2 = 1. Equal l1 and l2 give NaN.
		return Mathf.Abs((l2.x - l1.x) * (l1.y - point.y) - (l1.x - point.x) * (l2.y - l1.y)) / Mathf.Sqrt(Mathf.Pow(l2.x - l1.x, 2) + Mathf.Pow(l2.y - l1.y, 2));
	}
}
