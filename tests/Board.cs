using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// The board as the screen shows it (tile centres and the character on each), and a chain of
/// three tiles of one colour on it, to drag as the player would.
/// </summary>
public static class Board
{
	static readonly string[] COLOURS = { "BLUE", "GREEN", "RED", "VIOLET", "YELLOW" };

	public static List<(int x, int y, string kind)> Tiles(string screen)
	{
		var tiles = new List<(int, int, string)>();
		var m = Regex.Matches(screen, @"TILE_DEFAULT\(Clone\)/_BottomPivot @\((-?\d+),(-?\d+)\)\r?\n[^\n]*_BottomPivot/(\w+)\(Clone\)");
		foreach (Match t in m)
			tiles.Add((int.Parse(t.Groups[1].Value), int.Parse(t.Groups[2].Value), t.Groups[3].Value));
		return tiles;
	}

	/// <summary>
	/// A drag line through three neighbouring tiles of one colour (diagonals count), one of them on
	/// the screen row given (any row when null), of the colour given (any when null), or null.
	/// </summary>
	public static string ChainOfThree(string screen, int? row = null, string colour = null)
	{
		var tiles = Tiles(screen);
		Func<(int x, int y, string kind), (int x, int y, string kind), bool> next = (a, b) =>
			(a.x != b.x || a.y != b.y) && Math.Abs(a.x - b.x) <= 100 && Math.Abs(a.y - b.y) <= 90;
		foreach (var a in tiles)
		{
			if (Array.IndexOf(COLOURS, a.kind) < 0 || (colour != null && a.kind != colour))
				continue;
			foreach (var b in tiles)
			{
				if (b.kind != a.kind || !next(a, b))
					continue;
				foreach (var c in tiles)
				{
					if (c.kind == a.kind && next(b, c) && (c.x != a.x || c.y != a.y) && (row == null || a.y == row || b.y == row || c.y == row))
						return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3} {4} {5}", a.x, a.y, b.x, b.y, c.x, c.y);
				}
			}
		}
		return null;
	}
}
