using Xunit;

/// <summary>
/// The rules the shops, the post-game stars and the out-of-moves offer rest on: billing answers
/// unpaid, the gold ledger refuses an overdraft, and stars follow the level's score goal.
/// </summary>
public class EconomyTests
{
	public EconomyTests()
	{
		InProcess.Start();
		Payments.init();
	}

	[Fact]
	public void AGoldPackPurchaseIsAnsweredUnpaidAndGivesNoGold()
	{
		int gold = Payments.GetGoldBalance();
		string failed = null;
		System.Action<string> onFailed = id => failed = id;
		Payments.onPurchaseFailed += onFailed;
		try
		{
			Payments.initiatePurchase(Payments.getPurchasableItemWithId("iap_570_gold_pack"));
		}
		finally
		{
			Payments.onPurchaseFailed -= onFailed;
		}
		Assert.NotNull(failed);
		Assert.Equal(gold, Payments.GetGoldBalance());
		Assert.False(Payments.isPayingCustomer());
	}

	[Fact]
	public void GoldCannotBeSpentBeyondTheBalance()
	{
		int gold = Payments.GetGoldBalance();
		Assert.False(Payments.DebitBalance(Payments.currencyGoldIdentifier, gold + 1));
		Assert.Equal(gold, Payments.GetGoldBalance());
		Assert.True(Payments.DebitBalance(Payments.currencyGoldIdentifier, gold));
		Assert.Equal(0, Payments.GetGoldBalance());
	}

	[Fact]
	public void StarsFollowTheScoreGoal()
	{
		// Level 2's goal is a score of 1000: the stars come at 100 %, 150 % and 210 % of it.
		LevelInfo level = GeneralManager.GetLevelInfo(2);
		Assert.Equal(0, GeneralManager.CheckStarsForScore(level, 999));
		Assert.Equal(1, GeneralManager.CheckStarsForScore(level, 1000));
		Assert.Equal(2, GeneralManager.CheckStarsForScore(level, 1500));
		Assert.Equal(3, GeneralManager.CheckStarsForScore(level, 2100));
	}
}
