/*
 * Splits dot- or comma-separated text into trimmed strings or parsed integers, returning an empty
 * array for null or blank input, and counts any IEnumerable.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class MapperUtils {

	public static int[] GetDotSeparatedIntegers(string csv) {
		if(csv == null || csv.Trim().Length == 0) {
			return new int[0];
		}
		return SplitInt(csv, new char[]{'.'});
	}
	
	public static int[] GetCommaSeparatedIntegers(string csv) {
		if(csv == null || csv.Trim().Length == 0) {
			return new int[0];
		}
		return SplitInt(csv, new char[]{ ',' });
	}
	
	private static int[] SplitInt(string str, char[] separator) {
		List<int> values = new List<int>();
		string[] valuesStr = str.Split(separator);
		foreach(string s in valuesStr) {
			// int.Parse throws on any piece that is not a number, so "1,,2" fails while "1, 2,3"
			// gives {1, 2, 3}.
			values.Add(int.Parse(s.Trim()));
		}
		return values.ToArray();
	}

	private static string[] SplitString(string str, char[] separator) {
		List<string> values = new List<string>();
		string[] valuesStr = str.Split(separator);
		foreach(string s in valuesStr) {
			// Empty pieces are kept: "a,,b" gives three entries, the middle one empty.
			values.Add(s.Trim());
		}
		return values.ToArray();
	}

	public static string[] GetDotSeparatedStrings(string csv) {
		if(csv == null || csv.Trim().Length == 0) {
			return new string[0];
		}
		return SplitString(csv, new char[]{'.'});
	}

	public static string[] GetCommaSeparatedStrings(string csv) {
		if(csv == null || csv.Trim().Length == 0) {
			return new string[0];
		}
		return SplitString(csv, new char[]{ ',' });
	}

	public static string[] GetCommaSeparatedLowerStrings(string csv) {
		if(csv == null || csv.Trim().Length == 0) {
			return new string[0];
		}
		// The whole text is lowercased before splitting, so "A, B" gives {"a", "b"}.
		return SplitString(csv.ToLower(), new char[]{ ',' });
	}

	public static int Count(IEnumerable source) {
		if(source == null) throw new ArgumentNullException("source");
		ICollection collectionoft = source as ICollection;
		// Collections report their size directly; anything else is walked once and its enumerator
		// disposed, as foreach would.
		if(collectionoft != null) return collectionoft.Count;
		IEnumerator en = source.GetEnumerator();
		try {
			int count = 0;
			while(en.MoveNext()) count++;
			return count;
		} finally {
			IDisposable disposable = en as IDisposable;
			if(disposable != null) {
				disposable.Dispose();
			}
		}
	}
}
