using ClashOfClickers.Managers;

namespace ClashOfClickers.Documents
{
    /// <summary>
    /// One perk of an orb upgrade, filled from the "Upgrade Perks" sheet. Each upgrade has five
    /// perks in a row, so perk k of upgrade i is entry i * 5 + k.
    /// </summary>
    public class DocUpgradePerk
    {
        /// <summary>
        /// The upgrade level the perk can be bought at.
        /// </summary>
        public int RequiredUpgradeLevel { get; set; }
        /// <summary>
        /// Multiplies the upgrade's accumulated cost to price the perk.
        /// </summary>
        public float FactorCost { get; set; }
        public EconomyManager.PerkTypes PerkType { get; set; }
        /// <summary>
        /// The hero the perk applies to, for the hero perk types.
        /// </summary>
        public int SubType { get; set; }
        public float ModifierValue { get; set; }
        public string Description { get; set; }
    }
}
