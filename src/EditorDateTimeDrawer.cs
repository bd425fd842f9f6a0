/*
 * Serializable date and time fields with three derived views. dateString writes only the hour,
 * with minutes and seconds written as zero and no zero-padding. date builds a DateTime.
 * dayHourTimeSpan treats _Day as a count of days.
 */
using System;
using UnityEngine;

[Serializable]
public class EditorDateTimeDrawer {
	public bool _Enabled = false;
	public int _Year;
	public int _Month;
	public int _Day;
	public int _Hour;
	public int _Minute;

	public string dateString{
		get {
			return _Year + "-" + _Month + "-" + _Day + "T" + _Hour + ":0:0.000Z"; }
	}
	public DateTime date {
		get { return new DateTime (_Year, _Month, _Day, _Hour, _Minute, 0); }
	}
	public TimeSpan dayHourTimeSpan {
		get { return new TimeSpan(_Day, _Hour, _Minute, 0); }
	}
}
