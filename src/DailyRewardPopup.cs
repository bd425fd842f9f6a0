/*
 * Shows a seven-day daily reward strip and credits today's soft currency when the popup closes.
 * setReward must be called first to compute the amount and build the days. closePopup then pays
 * the reward once and marks it collected, and once the close transition ends the progress rewards
 * are tried.
 */
using UnityEngine;

public class DailyRewardPopup : PopupBase
{
	public Transform _ItemsHolder;
	public DailyRewardDay _DailyRewardDay;
	
	public UILabel _TodayLabel;
	
	public InteractiveObject _CollectButton;
	public UILabel _CollectLabel;
	
	private DailyRewardDay[] _Days;
	
	private int _RewardAmount = 0;
	private int _Consecutive = 0;
	
	protected override void start()
	{
		base.start();
		_CollectButton.addEventListener("OnClick", close);
		
		_TitleLabel.text = TextManager.Instance.getText("TID_DAILY_REWARD_TITLE");
		_CollectLabel.text = TextManager.Instance.getText("TID_COLLECT");
	}
	
	private void setupDays()
	{
		// The scene's _DailyRewardDay becomes day 1 and six clones become days 2 to 7. Only index
		// 6 gets the last-day flag.
		_Days = new DailyRewardDay[7];
		_Days[0] = _DailyRewardDay;
		
		for(int i=1; i < _Days.Length; i++)
		{
			_Days[i] = GameObject.Instantiate(_DailyRewardDay) as DailyRewardDay;
			_Days[i].transform.parent = _ItemsHolder;
			_Days[i].transform.localScale = Vector3.one;
			_Days[i].name = "Day"+(i+1);
			
			// Each clone is configured here; _Days[0] is configured after the loop.
			_Days[i].setValues(_Consecutive, i, i == _Days.Length-1, _Panel.depth);
		}
		
		_Days[0].setValues(_Consecutive, 0, 0 == _Days.Length-1, _Panel.depth);
		
		_ItemsHolder.GetComponent<UIGrid>().repositionNow = true;
	}
	
	public override void closePopup()
	{
		// The amount is zeroed before the base close, so a second close call can't credit the
		// reward again.
		if(_RewardAmount > 0)
		{
			SoftCurrencyManager.creditBalance(_RewardAmount);

			_RewardAmount = 0;
			
			DailyRewarder.instance.markCollected();
		}
		
		base.closePopup();
	}
	
	protected override void transitionOutEnded()
	{
		base.transitionOutEnded();
		GeneralManager.TryOpenProgressRewards();
	}
	
	private void close(IBaseEvent e)
	{
		closePressed();
	}
	
	public void setReward(int consecutive){
		_Consecutive = consecutive;
		_RewardAmount = DailyRewarder.getReward(consecutive);
		_TodayLabel.text = TextManager.Instance.getText("TID_today")+" "+_RewardAmount;
		
		setupDays();
	}
}
