namespace ClashOfClickers.Documents
{
    /// <summary>
    /// One collectible item, filled from the "Collectibles" sheet. Its row index is its
    /// User.UserInventory.Items value.
    /// </summary>
    public class DocCollectible
    {
        /// <summary>
        /// The Rarity values of the sheet; they match ItemsAssetsManager.BackgroundColor.
        /// </summary>
        public static class Rarities
        {
            public const int DOC_COLLECTIBLE_RARITY_NORMAL = 0;
            public const int DOC_COLLECTIBLE_RARITY_RARE = 1;
            public const int DOC_COLLECTIBLE_RARITY_UNIQUE = 2;
        }

        public int Id { get; set; }
        public string Name { get; set; }
        public int Rarity { get; set; }
    }
}
