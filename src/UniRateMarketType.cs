/// <summary>
/// Market choices for UniRate: Google Play or the Amazon Appstore.
/// </summary>
public enum UniRateMarketType
{
    GooglePlay,
    AmazonAppstore
}
