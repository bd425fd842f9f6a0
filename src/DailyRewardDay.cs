using UnityEngine;

/// <summary>
/// One of the seven day tiles of the daily reward popup: the day's number, its silver reward and
/// whether it is already collected, today's, or still to come. consecutive is the streak the popup
/// pays today (1 to 7), so today is tile consecutive - 1 and tile i pays what a streak of i + 1
/// pays; the last tile carries the seventh-day bonus.
/// </summary>
public class DailyRewardDay : MonoBehaviour
{
	public UILabel _DayLabel;
	public UILabel _AmountLabel;
	public GameObject _Collected;
	public GameObject _Today;
	public GameObject _LastDayBadge;

	public void setValues(int consecutive, int dayIndex, bool isLast, int panelDepth)
	{
		int today = Mathf.Max(consecutive - 1, 0);

		_DayLabel.text = (dayIndex + 1).ToString();
		_AmountLabel.text = DailyRewarder.getReward(dayIndex + 1).ToString();

		_Collected.SetActive(dayIndex < today);
		_Today.SetActive(dayIndex == today);
		_LastDayBadge.SetActive(isLast);

		// Above the popup's own panel, or the popup's background would cover the tile.
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = panelDepth + 1;
		}
	}
}
