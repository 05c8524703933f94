/*
 * Holds the Inspector-assigned art for inventory items and maps values from two enums onto it.
 * GetItemBackgroundColor turns a rarity tier into one of three serialized colors, and
 * GetItemSprite turns a UserInventory.Items value into the sprite field of the same name. Nothing
 * is computed or cached: each lookup is a switch that reads a serialized field at call time, so
 * the result is whatever the scene or prefab assigned. Callers reach the component through its
 * Singleton base. Values outside the handled cases fall back to white for colors and null for
 * sprites.
 */
using TaldeNor.DesignPatterns;
using UnityEngine;
using UnityEngine.UI;

using static ClashOfClickers.Documents.User;

namespace ClashOfClickers.Managers
{
    public class ItemsAssetsManager : Singleton<ItemsAssetsManager>
    {
        #region TYPES

        /// <summary>
        /// Rarity tiers that select a background color. The member names match the three Color
        /// fields below, but only the switch in GetItemBackgroundColor links them, not the names. A
        /// new tier therefore needs its own field, property and case.
        /// </summary>
        public enum BackgroundColor
        {
            /// <summary>
            /// Underlying values are 0, 1 and 2 because none are assigned explicitly. Casting any
            /// other integer to this enum reaches the default branch of GetItemBackgroundColor.
            /// </summary>
            COMMON,
            RARE,
            VERY_RARE
        }


        #endregion

        #region INSPECTOR

        /// <summary>
        /// These three colors are read only through the read-only properties below and have no
        /// initializers in code, so the colors shown are exactly what the Inspector holds.
        /// </summary>
        [Header("Background Colors")]
        [SerializeField]
        private Color COMMON;
        [SerializeField]
        private Color RARE;
        [SerializeField]
        private Color VERY_RARE;

        /// <summary>
        /// One Sprite field per item, grouped by category in the same order as the cases in
        /// GetItemSprite. A field left unassigned makes GetItemSprite return an empty reference for
        /// that item, even though the item has a case and never reaches the default branch.
        /// </summary>
        [Header("Sprites")]

        // INGOTS
        [SerializeField]
        private Sprite INGOT_GOLD;
        [SerializeField]
        private Sprite INGOT_SILVER;
        [SerializeField]
        private Sprite INGOT_BRONCE;
        [SerializeField]
        private Sprite INGOT_IRON;
        [SerializeField]
        private Sprite INGOT_STEEL;

        // HIDES
        [SerializeField]
        private Sprite SKIN_PIG;
        [SerializeField]
        private Sprite SKIN_WILD_PIG;
        [SerializeField]
        private Sprite SKIN_GOLDEN_WILD_PIG;
        [SerializeField]
        private Sprite SKIN_WOLF;
        [SerializeField]
        private Sprite SKIN_BEAR;
        [SerializeField]
        private Sprite SKIN_DEER;

        // BRACELETS
        [SerializeField]
        private Sprite BRACELET_LEATHER;
        [SerializeField]
        private Sprite BRACELET_METAL;
        [SerializeField]
        private Sprite BRACELET_BEJEWELLED;

        // RINGS
        [SerializeField]
        private Sprite RING_METAL;
        [SerializeField]
        private Sprite RING_BEJEWELLED;
        [SerializeField]
        private Sprite RING_GOLD;

        // CAPES
        [SerializeField]
        private Sprite CAPE_NORMAL;
        [SerializeField]
        private Sprite CAPE_SNUG;
        [SerializeField]
        private Sprite CAPE_FEATHERS;

        // STONES
        [SerializeField]
        private Sprite STONE_RUNES_NORMAL;
        [SerializeField]
        private Sprite STONE_RUNES_MAGIC;
        [SerializeField]
        private Sprite STONE_RUNES_SACRED;
        [SerializeField]
        private Sprite STONE_RUNES_FIRE;
        [SerializeField]
        private Sprite STONE_RUNES_ICE;

        // SPEARS
        [SerializeField]
        private Sprite SPEAR_NORMAL;
        [SerializeField]
        private Sprite SPEAR_MAGIC;

        // AXES
        [SerializeField]
        private Sprite AXE_NORMAL;
        [SerializeField]
        private Sprite AXE_HEAVY;
        [SerializeField]
        private Sprite AXE_DECORATED;

        // PLATES
        [SerializeField]
        private Sprite PLATE_FRUIT;
        [SerializeField]
        private Sprite PLATE_PIG;

        // SWORDS
        [SerializeField]
        private Sprite SWORD_FIRE;

        // CROWNS
        [SerializeField]
        private Sprite CROWN_ICE;

        // CLOTHS
        [SerializeField]
        private Sprite CLOTH_RED;
        [SerializeField]
        private Sprite CLOTH_GREEN;
        [SerializeField]
        private Sprite CLOTH_PURPLE;
        [SerializeField]
        private Sprite CLOTH_WHITE;
        [SerializeField]
        private Sprite CLOTH_GOLDEN;

        // HELMETS
        [SerializeField]
        private Sprite HELMET_PAN;
        [SerializeField]
        private Sprite HELMET_WOOD;
        [SerializeField]
        private Sprite HELMET_METAL;
        [SerializeField]
        private Sprite HELMET_WINGED;

        // FEATHERS
        [SerializeField]
        private Sprite FEATHERS_CROW;
        [SerializeField]
        private Sprite FEATHERS_EAGLE;

        // NECKLACES
        [SerializeField]
        private Sprite NECKLACE_LEATHER;
        [SerializeField]
        private Sprite NECKLACE_METAL;
        [SerializeField]
        private Sprite NECKLACE_GOLD;

        // MEATS
        [SerializeField]
        private Sprite MEAT_CHICKEN;
        [SerializeField]
        private Sprite MEAT_BONE;

        // BARRELS
        [SerializeField]
        private Sprite BARREL_SMALL;
        [SerializeField]
        private Sprite BARREL_BIG;

        // LEATHERS
        [SerializeField]
        private Sprite LEATHER_SMALL;
        [SerializeField]
        private Sprite LEATHER_BIG;

        // BOOTS
        [SerializeField]
        private Sprite BOOTS_SIMPLE;
        [SerializeField]
        private Sprite BOOTS_GOOD;
        [SerializeField]
        private Sprite BOOTS_ENFORCED;

        // INKS
        [SerializeField]
        private Sprite INK_BLACK;
        [SerializeField]
        private Sprite INK_RED;
        [SerializeField]
        private Sprite INK_PURPLE;

        // CHESTS
        [SerializeField]
        private Sprite CHEST_SMALL;
        [SerializeField]
        private Sprite CHEST_BIG;
        [SerializeField]
        private Sprite CHEST_ARMORED;

        // HORNS
        [SerializeField]
        private Sprite HORN_GLASS;
        [SerializeField]
        private Sprite HORN_JUG;

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Read-only accessors over the serialized colors. GetItemBackgroundColor goes through
        /// these rather than the fields, so reading a property and calling the method give the same
        /// value for a tier.
        /// </summary>
        public Color COMMONCOLOR { get { return COMMON; } }
        public Color RARECOLOR { get { return RARE; } }
        public Color VERYRARECOLOR { get { return VERY_RARE; } }

        #endregion

        #region METHODS

        /// <summary>
        /// Only forwards to the Singleton base. Keeping the call means any setup the base performs
        /// on Awake is not lost by overriding it, and any code added here runs alongside that
        /// setup.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Maps a tier to its color with a plain switch. For example, RARE returns RARECOLOR, which
        /// reads the serialized RARE field.
        /// </summary>
        public Color GetItemBackgroundColor(BackgroundColor color)
        {
            switch (color)
            {
                case BackgroundColor.COMMON:
                    return COMMONCOLOR;
                case BackgroundColor.RARE:
                    return RARECOLOR;
                case BackgroundColor.VERY_RARE:
                    return VERYRARECOLOR;
                // Reached only by values outside the three named tiers, such as
                // (BackgroundColor)3. It returns white instead of throwing, so a bad tier still
                // yields a usable color.
                default:
                    return Color.white;
            }
        }

        /// <summary>
        /// Each case returns the field whose name matches the Items member, so adding an item means
        /// adding both a serialized field above and a case here. This switch is the only place the
        /// two are tied together, and pairing a case with the wrong field still compiles.
        /// </summary>
        public Sprite GetItemSprite(UserInventory.Items item)
        {
            switch (item)
            {
                // Cases follow the category order of the field declarations, ingots first and
                // horns last, which makes it easier to check fields and cases against each other
                // when adding an item.
                case UserInventory.Items.INGOT_GOLD:
                    return INGOT_GOLD;
                case UserInventory.Items.INGOT_SILVER:
                    return INGOT_SILVER;
                case UserInventory.Items.INGOT_BRONCE:
                    return INGOT_BRONCE;
                case UserInventory.Items.INGOT_IRON:
                    return INGOT_IRON;
                case UserInventory.Items.INGOT_STEEL:
                    return INGOT_STEEL;

                case UserInventory.Items.SKIN_PIG:
                    return SKIN_PIG;
                case UserInventory.Items.SKIN_WILD_PIG:
                    return SKIN_WILD_PIG;
                case UserInventory.Items.SKIN_GOLDEN_WILD_PIG:
                    return SKIN_GOLDEN_WILD_PIG;
                case UserInventory.Items.SKIN_WOLF:
                    return SKIN_WOLF;
                case UserInventory.Items.SKIN_BEAR:
                    return SKIN_BEAR;
                case UserInventory.Items.SKIN_DEER:
                    return SKIN_DEER;

                case UserInventory.Items.BRACELET_LEATHER:
                    return BRACELET_LEATHER;
                case UserInventory.Items.BRACELET_METAL:
                    return BRACELET_METAL;
                case UserInventory.Items.BRACELET_BEJEWELLED:
                    return BRACELET_BEJEWELLED;

                case UserInventory.Items.RING_METAL:
                    return RING_METAL;
                case UserInventory.Items.RING_BEJEWELLED:
                    return RING_BEJEWELLED;
                case UserInventory.Items.RING_GOLD:
                    return RING_GOLD;

                case UserInventory.Items.CAPE_NORMAL:
                    return CAPE_NORMAL;
                case UserInventory.Items.CAPE_SNUG:
                    return CAPE_SNUG;
                case UserInventory.Items.CAPE_FEATHERS:
                    return CAPE_FEATHERS;

                case UserInventory.Items.STONE_RUNES_NORMAL:
                    return STONE_RUNES_NORMAL;
                case UserInventory.Items.STONE_RUNES_MAGIC:
                    return STONE_RUNES_MAGIC;
                case UserInventory.Items.STONE_RUNES_SACRED:
                    return STONE_RUNES_SACRED;
                case UserInventory.Items.STONE_RUNES_FIRE:
                    return STONE_RUNES_FIRE;
                case UserInventory.Items.STONE_RUNES_ICE:
                    return STONE_RUNES_ICE;

                case UserInventory.Items.SPEAR_NORMAL:
                    return SPEAR_NORMAL;
                case UserInventory.Items.SPEAR_MAGIC:
                    return SPEAR_MAGIC;

                case UserInventory.Items.AXE_NORMAL:
                    return AXE_NORMAL;
                case UserInventory.Items.AXE_HEAVY:
                    return AXE_HEAVY;
                case UserInventory.Items.AXE_DECORATED:
                    return AXE_DECORATED;

                case UserInventory.Items.PLATE_FRUIT:
                    return PLATE_FRUIT;
                case UserInventory.Items.PLATE_PIG:
                    return PLATE_PIG;

                case UserInventory.Items.SWORD_FIRE:
                    return SWORD_FIRE;

                case UserInventory.Items.CROWN_ICE:
                    return CROWN_ICE;

                case UserInventory.Items.CLOTH_RED:
                    return CLOTH_RED;
                case UserInventory.Items.CLOTH_GREEN:
                    return CLOTH_GREEN;
                case UserInventory.Items.CLOTH_PURPLE:
                    return CLOTH_PURPLE;
                case UserInventory.Items.CLOTH_WHITE:
                    return CLOTH_WHITE;
                case UserInventory.Items.CLOTH_GOLDEN:
                    return CLOTH_GOLDEN;

                case UserInventory.Items.HELMET_PAN:
                    return HELMET_PAN;
                case UserInventory.Items.HELMET_WOOD:
                    return HELMET_WOOD;
                case UserInventory.Items.HELMET_METAL:
                    return HELMET_METAL;
                case UserInventory.Items.HELMET_WINGED:
                    return HELMET_WINGED;

                case UserInventory.Items.FEATHERS_CROW:
                    return FEATHERS_CROW;
                case UserInventory.Items.FEATHERS_EAGLE:
                    return FEATHERS_EAGLE;

                case UserInventory.Items.NECKLACE_LEATHER:
                    return NECKLACE_LEATHER;
                case UserInventory.Items.NECKLACE_METAL:
                    return NECKLACE_METAL;
                case UserInventory.Items.NECKLACE_GOLD:
                    return NECKLACE_GOLD;

                case UserInventory.Items.MEAT_CHICKEN:
                    return MEAT_CHICKEN;
                case UserInventory.Items.MEAT_BONE:
                    return MEAT_BONE;

                case UserInventory.Items.BARREL_SMALL:
                    return BARREL_SMALL;
                case UserInventory.Items.BARREL_BIG:
                    return BARREL_BIG;

                case UserInventory.Items.LEATHER_SMALL:
                    return LEATHER_SMALL;
                case UserInventory.Items.LEATHER_BIG:
                    return LEATHER_BIG;

                case UserInventory.Items.BOOTS_SIMPLE:
                    return BOOTS_SIMPLE;
                case UserInventory.Items.BOOTS_GOOD:
                    return BOOTS_GOOD;
                case UserInventory.Items.BOOTS_ENFORCED:
                    return BOOTS_ENFORCED;

                case UserInventory.Items.INK_BLACK:
                    return INK_BLACK;
                case UserInventory.Items.INK_RED:
                    return INK_RED;
                case UserInventory.Items.INK_PURPLE:
                    return INK_PURPLE;

                case UserInventory.Items.CHEST_SMALL:
                    return CHEST_SMALL;
                case UserInventory.Items.CHEST_BIG:
                    return CHEST_BIG;
                case UserInventory.Items.CHEST_ARMORED:
                    return CHEST_ARMORED;

                case UserInventory.Items.HORN_GLASS:
                    return HORN_GLASS;
                case UserInventory.Items.HORN_JUG:
                    return HORN_JUG;
                // Any Items value not listed above yields null, and so does a listed item whose
                // field was never assigned. Callers should therefore be ready for a null sprite
                // rather than an exception from this method.
                default:
                    return null;
            }
        }

        #endregion

    }
}
