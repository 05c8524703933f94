namespace ClashOfClickers.Managers
{
    /// <summary>
    /// The shop's kinds of timed gacha, in the order of the gacha rows that have a cooldown.
    /// </summary>
    public static class ShopManager
    {
        public enum GachaType
        {
            Periodic,
            DailyAd
        }
    }
}
