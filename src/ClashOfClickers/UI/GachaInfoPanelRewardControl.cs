/*
 * Fills one row of a gacha info panel from economy reward data. The reward type label comes from
 * the in-game texts, and either a hero portrait or an item icon is shown, never both. Configure is
 * the only entry point: it always sets the subtype label to "-" and never writes the amount text.
 */
using UnityEngine;
using UnityEngine.UI;


using ClashOfClickers.Managers;
using ClashOfClickers.Documents;

using TaldeNor.UI;
using TaldeNor.DesignPatterns;

namespace ClashOfClickers.UI
{
    public class GachaInfoPanelRewardControl : MonoBehaviour
    {
        [SerializeField]
        private Text _rewardTypeText;
        [SerializeField]
        private Text _rewardSubTypeText;
        [SerializeField]
        private Text _rewardAmountText;

        [SerializeField]
        private Image _heroRewardImage;

        [SerializeField]
        private Image _itemRewardImage;

        [Header("Item Sprites")]
        [SerializeField]
        private Sprite _hardCurrencySprite;
        [SerializeField]
        private Sprite _metaPointsSprite;
        [SerializeField]
        private Sprite _soft2Sprite;
        [SerializeField]
        private Sprite[] _itemSprite;
        [SerializeField]
        private Sprite _inventoryItemSprite;

        /// <summary>
        /// rewardIndex selects a reward within the gacha given by gachaIndex. For hero rewards,
        /// SubType is used as the hero index.
        /// </summary>
        public void Configure(int gachaIndex, int rewardIndex)
        {
            DocGachaReward gachaReward = EconomyManager.Instance.GetGachaReward(gachaIndex, rewardIndex);

            _rewardTypeText.text = TextsInGameData.Instance.GetGachaRewardType(gachaReward.Type);
            _rewardSubTypeText.text = "-";

            if (gachaReward.Type == (int)GachaManager.GachaRewardType.HERO)
            {
                SetHeroSprite(gachaReward.SubType);
            }
            else
            {
                SetItemSprite(gachaReward.Type, gachaReward.SubType);
            }
        }

        private void SetHeroSprite(int heroIndex)
        {
            _heroRewardImage.gameObject.SetActive(true);
            // The item image is hidden through its parent, so everything under that parent toggles
            // together.
            _itemRewardImage.transform.parent.gameObject.SetActive(false);

            _heroRewardImage.sprite = HeroAssetsManager.Instance.GetHeroSprite(heroIndex);
        }

        private void SetItemSprite(int itemType, int itemSubtype)
        {
            _itemRewardImage.transform.parent.gameObject.SetActive(true);
            _heroRewardImage.gameObject.SetActive(false);

            // ITEM uses SubType as an index into _itemSprite, so the array needs an entry for
            // every item subtype. Reward types not listed here keep whatever sprite the image
            // already had.
            switch ((GachaManager.GachaRewardType)itemType)
            {
                case GachaManager.GachaRewardType.HARD_CURRENCY:
                    {
                        _itemRewardImage.sprite = _hardCurrencySprite;
                        break;
                    }
                case GachaManager.GachaRewardType.ITEM:
                    {
                        _itemRewardImage.sprite = _itemSprite[itemSubtype];
                        break;
                    }
                case GachaManager.GachaRewardType.SOFT2:
                    {
                        _itemRewardImage.sprite = _soft2Sprite;
                        break;
                    }
                case GachaManager.GachaRewardType.INVENTORY_ITEM:
                    {
                        _itemRewardImage.sprite = _inventoryItemSprite;
                        break;
                    }
            }
        }
    }
}
