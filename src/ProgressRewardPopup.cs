/*
 * Shows progress rewards one by one and adds each to a running total, then credits the total as
 * soft currency when the popup closes. setReward stores how many tier-1, tier-2 and boss rewards
 * are owed and hides the reward widgets. transitionInEnded turns those counts into parallel arrays
 * of text and amount using the first ProgressRewardsManager config entry. After that, update shows
 * one entry per tween, fades the widgets in and counts the total label up to the sum shown so far.
 */
using System.Linq;
using UnityEngine;
using com.valnoza.config.generated;

public class ProgressRewardPopup : PopupBase
{
    #region Variables
    /// <summary>
    /// Units per second that the displayed total climbs; a 10-coin step takes half a second.
    /// </summary>
    private const float COUNT_SPEED = 20;        //how fast the number goes up
    
    private const float END_SCALE   = 2;        //how big tje ints jump when chnaring

    public UISprite     _Icon;
    public UILabel      _Desc;
    public UILabel      _TotalCount;
    public UILabel      _RewardAmount;
    public UILabel      _RewardDesc;
    public UILabel      _LabelButton;
    public InteractiveObject _CollectInteractiveObj;

    //Keeping track of rewards
    private int _TotalRewardsNet;
    /// <summary>
    /// Sum of the amounts shown so far; the counting value climbs toward it.
    /// </summary>
    private int _TotalRewardsShown;
    private float _TotalRewardsCounting;             //we us this to display the chnageing numbers back and forth for effect. it stops at _TotalRewasrdsShown

    private Tweener _Tween;

    private string[] _ToDisplayDesc;
    private int[] _ToDisplayAmount;
    /// <summary>
    /// Index of the reward entry being shown in _ToDisplayDesc and _ToDisplayAmount.
    /// </summary>
    private int _Counter;

    /// <summary>
    /// False right after a tween starts; the next update fills the labels for _Counter once and
    /// sets it to true.
    /// </summary>
    private bool _TextSet;

    //Data we get from somewhere
    private int _Tier1 = 1;
    private int _Tier2 = 1;
    private int _Boss = 1;

    private string[] ICONS = {
                        "silver_reward_50",
                        "silver_reward_75",
                        "silver_reward_100",
                        "silver_reward_125",
                        "silver_reward_150"
                    };

	/// <summary>
	/// Thresholds that pick an entry of ICONS from the running total. The icon index is the first
	/// threshold the total does not exceed, or 4 if it exceeds all of them; for example, 25 gives
	/// index 2 and 45 gives index 4.
	/// </summary>
	private int[] REWARD_TO_ICON_MAP = {
			10,
			20,
			30,
			40
		};

    #endregion

    #region Popup Functions
    protected override void awake()
    {
        base.awake();

        // Placeholder text until update fills the reward label with the first entry.
        _RewardDesc.text = TextManager.Instance.getText("TID_fb_loading");
        _Desc.text = TextManager.Instance.getText("TID_REWARDS_TOTAL");
        _TotalCount.text = string.Empty;
    }

    protected override void start()
    {
        _CollectInteractiveObj.addEventListener("OnClick", close);

        base.start();

        _TitleLabel.text        = TextManager.Instance.getText("TID_REWARDS_TITLE");
        _LabelButton.text       = Capitalize(TextManager.Instance.getText("TID_COLLECT"));

        _Desc.text = TextManager.Instance.getText("TID_REWARDS_TOTAL");
        _TotalCount.text        = "0";
    }

    private void close(IBaseEvent e)
    {
        closePressed();
    }

    public void closeTest()
    {
        closePressed();
    }

    public void setReward(int tier1, int tier2, int boss)
    {
        _Tier1 = tier1;
        _Tier2 = tier2;
        _Boss = boss;

        // Alpha starts at zero so the first entry fades in through update once _TextSet is true.
        _RewardDesc.alpha = 0;
        _RewardAmount.alpha = 0;
        _Icon.alpha = 0;

    }

    protected override void transitionInEnded()
    {
        base.transitionInEnded();

        int tieredReward1 = Config.Instance.ProgressRewardsManager.All[0].Reward1;
        int tieredReward2 = Config.Instance.ProgressRewardsManager.All[0].Reward2;
        int bossReward = Config.Instance.ProgressRewardsManager.All[0].BossReward;
        int tier1 = _Tier1;
        int tier2 = _Tier2;
        int boss = _Boss;

        // Net total to credit on close. For example, two tier-1 rewards of 10 and one boss reward
        // of 30 give 50.
        _TotalRewardsNet = tieredReward1 * tier1 + tieredReward2 * tier2 + boss * bossReward;

        // One slot per reward, filled in order: tier-1, then tier-2, then boss.
        _ToDisplayDesc = new string[tier1 + tier2 + boss];
        _ToDisplayAmount = new int[tier1 + tier2 + boss];

        int index = 0;
        for (; tier1 > 0; --tier1)
        {
            _ToDisplayDesc[index] = TextManager.Instance.getText("TID_REWARDS_STARS_LIMIT_1");
            _ToDisplayAmount[index] = tieredReward1;
            ++index;
        }
        for (; tier2 > 0; --tier2)
        {
            _ToDisplayDesc[index] = TextManager.Instance.getText("TID_REWARDS_STARS_LIMIT_2");
            _ToDisplayAmount[index] = tieredReward2;
            ++index;
        }
        for (; boss > 0; --boss)
        {
            if (index >= _ToDisplayDesc.Length)
            {
                break;
            }
            _ToDisplayDesc[index] = TextManager.Instance.getText("TID_REWARDS_BOSS");
            _ToDisplayAmount[index] = bossReward;
            ++index;
        }
        _Counter = 0;
        startNextTween();
    }

    private void startNextTween()
    {
        // A fresh tween per entry; update reads its x progression as the widget scale.
        _Tween = new Tweener();
        _Tween.easeFromTo(Vector3.zero, Vector3.one, END_SCALE,
            Easing.BackEaseOut);
        _TextSet = false;

        _Icon.transform.localScale = Vector3.one;
    }

    public void SetTotalRewardAbruptly()
    {
        // Dropping the tween stops update from showing more entries. Counting is set to the net
        // total, above the shown sum of 0, so the counting step never runs and the label shows the
        // net total straight away.
        _Tween = null;
        _RewardDesc.transform.localScale = Vector3.one;
        _RewardAmount.transform.localScale = Vector3.one;
        _Icon.transform.localScale = Vector3.one;
        _TotalRewardsShown = 0;
        _TotalRewardsCounting = _TotalRewardsNet;
    }

    protected override void update()
    {
        base.update();

        if (_Tween != null)
        {
            _Tween.update(true);

            if(_TextSet){
                // All three widgets copy the reward label's alpha plus 2 per second, so they fade
                // in together within half a second.
                _RewardDesc.alpha = _RewardAmount.alpha = _Icon.alpha =
                        Mathf.Clamp01(_RewardAmount.alpha + 2f * Time.deltaTime);
            }
            
            float scale = _Tween.progression.x;
            // Scale below 1 is held at 1, so only easing past 1 shows as a size jump.
            if (scale < 1)
            {
                scale = 1;
            }

            if(!_TextSet){
                _RewardDesc.text = _ToDisplayDesc[_Counter];

                _RewardAmount.text = "+" + _ToDisplayAmount[_Counter];
                // The amount is added exactly once per entry because _TextSet guards this block.
                _TotalRewardsShown += _ToDisplayAmount[_Counter];

				int i=0;
				for(;i<REWARD_TO_ICON_MAP.Length && _TotalRewardsShown>REWARD_TO_ICON_MAP[i];++i){
					
				}

                _Icon.spriteName = ICONS[i];

                _TextSet = true;
            }
            _RewardDesc.transform.localScale = _RewardAmount.transform.localScale = _Icon.transform.localScale = scale * Vector3.one;
            

            // Once the next one is ready to show then show that
            if (!_Tween.animating || _TotalRewardsCounting > _TotalRewardsShown)
            {
                _Counter++;
                // Clearing the tween after the last entry stops all per-entry work; the total
                // keeps counting up below.
                if (_Counter >= _ToDisplayAmount.Length)
                {
                    _Tween = null;
                }
                else
                {
                    startNextTween();
                }
            }
        }

        _Desc.text = TextManager.Instance.getText("TID_REWARDS_TOTAL");
        _TotalCount.text = ((int)_TotalRewardsCounting).ToString();
        

        if (_TotalRewardsCounting < _TotalRewardsShown)
        {
            _TotalRewardsCounting += COUNT_SPEED * Time.deltaTime;
            if (_TotalRewardsCounting >= _TotalRewardsShown)
            {
                _TotalRewardsCounting = _TotalRewardsShown;
            }
        }
    }

    public override void closePopup()
    {
		// Credits the net total only once: it is zeroed after crediting, so a second close adds
		// nothing.
		if (_TotalRewardsNet > 0){
			while (_Tier1-- > 0);
			while (_Tier2-- > 0);
			while (_Boss-- > 0);


	        SoftCurrencyManager.creditBalance(_TotalRewardsNet);


            ProgressRewarder.instance.MarkCollected();
			_TotalRewardsNet = 0;
		}

        base.closePopup();
    }

    #endregion
    
}
