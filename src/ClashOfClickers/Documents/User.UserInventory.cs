/*
 * Holds the player's count of each collectible item, one public int field per item, next to an
 * enum whose implicit values, counting up from 0, give each item's index in the collectibles
 * table. The enum and the fields list the items in the same order, but nothing in this class maps
 * an enum value to its field. Each count starts at 0 on a new User, and a save that lacks a field
 * also leaves that count at 0.
 */
namespace ClashOfClickers.Documents
{
    public partial class User
    {
        /// <summary>
        /// How many of each collectible item the player holds.
        /// </summary>
        public class UserInventory
        {
            /// <summary>
            /// The collectible items, in the order of the collectibles table: an item's value is
            /// its index there. Item names in the economy data are parsed into these values.
            /// </summary>
            public enum Items
            {
                /// <summary>
                /// No member sets an explicit value, so each value is the member's position. For
                /// example, INGOT_GOLD is 0, HELMET_PAN is 39 and HORN_JUG is 64. Inserting,
                /// removing or reordering members shifts every later value, and with it the
                /// collectibles-table index that item names parse to.
                /// </summary>
                INGOT_GOLD,
                INGOT_SILVER,
                INGOT_BRONCE,
                INGOT_IRON,
                INGOT_STEEL,
                SKIN_PIG,
                SKIN_WILD_PIG,
                SKIN_GOLDEN_WILD_PIG,
                SKIN_WOLF,
                SKIN_BEAR,
                SKIN_DEER,
                BRACELET_LEATHER,
                BRACELET_METAL,
                BRACELET_BEJEWELLED,
                RING_METAL,
                RING_BEJEWELLED,
                RING_GOLD,
                CAPE_NORMAL,
                CAPE_SNUG,
                CAPE_FEATHERS,
                STONE_RUNES_NORMAL,
                STONE_RUNES_MAGIC,
                STONE_RUNES_SACRED,
                STONE_RUNES_FIRE,
                STONE_RUNES_ICE,
                SPEAR_NORMAL,
                SPEAR_MAGIC,
                AXE_NORMAL,
                AXE_HEAVY,
                AXE_DECORATED,
                PLATE_FRUIT,
                PLATE_PIG,
                /// <summary>
                /// SWORD_FIRE and CROWN_ICE are single items without a size or material series, yet
                /// each still takes its own position and value.
                /// </summary>
                SWORD_FIRE,
                CROWN_ICE,
                CLOTH_RED,
                CLOTH_GREEN,
                CLOTH_PURPLE,
                CLOTH_WHITE,
                CLOTH_GOLDEN,
                HELMET_PAN,
                HELMET_WOOD,
                HELMET_METAL,
                HELMET_WINGED,
                FEATHERS_CROW,
                FEATHERS_EAGLE,
                NECKLACE_LEATHER,
                NECKLACE_METAL,
                NECKLACE_GOLD,
                MEAT_CHICKEN,
                MEAT_BONE,
                BARREL_SMALL,
                BARREL_BIG,
                LEATHER_SMALL,
                LEATHER_BIG,
                BOOTS_SIMPLE,
                BOOTS_GOOD,
                BOOTS_ENFORCED,
                INK_BLACK,
                INK_RED,
                INK_PURPLE,
                CHEST_SMALL,
                CHEST_BIG,
                CHEST_ARMORED,
                HORN_GLASS,
                /// <summary>
                /// HORN_JUG is the last value, so a member added after it leaves every existing
                /// value, and every index already parsed, unchanged.
                /// </summary>
                HORN_JUG
            }

            /// <summary>
            /// The User record is saved as JSON with its public fields. A field that is renamed or
            /// removed is therefore not filled from an older save, and its count stays at 0.
            /// </summary>
            public int ingotGold;
            public int ingotSilver;
            public int ingotBronce;
            public int ingotIron;
            public int ingotSteel;
            public int skinPig;
            public int skinWildPig;
            public int skinGoldenWildPig;
            public int skinWolf;
            public int skinBear;
            public int skinDeer;
            public int braceletLeather;
            public int braceletMetal;
            public int braceletBejewelled;
            public int ringMetal;
            public int ringBejewelled;
            public int ringGold;
            public int capeNormal;
            public int capeSnug;
            public int capeFeathers;
            public int stoneRunesNormal;
            public int stoneRunesMagic;
            public int stoneRunesSacred;
            public int stoneRunesFire;
            public int stoneRunesIce;
            public int spearNormal;
            public int spearMagic;
            public int axeNormal;
            public int axeHeavy;
            public int axeDecorated;
            public int plateFruit;
            public int platePig;
            public int swordFire;
            public int crownIce;
            public int clothRed;
            public int clothGreen;
            public int clothPurple;
            public int clothWhite;
            public int clothGolden;
            public int helmetPan;
            public int helmetWood;
            public int helmetMetal;
            public int helmetWinged;
            public int feathersCrow;
            public int feathersEagle;
            public int necklaceLeather;
            public int necklaceMetal;
            public int necklaceGold;
            public int meatChicken;
            /// <summary>
            /// This field sits in MEAT_BONE's position in the list. Its name is the key under which
            /// the count is saved, so it is used as it stands.
            /// </summary>
            public int metaBone;
            public int barrelSmall;
            public int barrelBig;
            public int leatherSmall;
            public int leatherBig;
            public int bootsSimple;
            public int bootsGood;
            public int bootsEnforced;
            public int inkBlack;
            public int inkRed;
            public int inkPurple;
            public int chestSmall;
            public int chestBig;
            public int chestArmored;
            public int hornGlass;
            /// <summary>
            /// HORN_JUG's count closes the list, matching the enum's last member.
            /// </summary>
            public int hornJug;
        }
    }
}
