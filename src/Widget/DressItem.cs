/*
 * Builds a shop cell's view and redraws it from an ItemTemplate and the player's UserData. Create
 * must run first: it finds the six child nodes by name once and keeps them, and Refresh then only
 * sets their sprite, text and visibility.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Widget
{
    /// <summary>
    /// Shop cell: the item's icon, its price, video or story mark while not owned, and the owned
    /// and worn marks.
    /// </summary>
    public class DressItem
    {
        private Image icon;
        private Text price;
        private GameObject video;
        private GameObject story;
        private GameObject own;
        private GameObject use;

        public static DressItem Create(Transform trs)
        {
            DressItem item = new DressItem();
            item.icon = trs.Find("Icon").GetComponent<Image>();
            item.price = trs.Find("Price").GetComponent<Text>();
            item.video = trs.Find("Video").gameObject;
            item.story = trs.Find("Story").gameObject;
            item.own = trs.Find("Own").gameObject;
            item.use = trs.Find("Use").gameObject;
            return item;
        }

        public void Refresh(ItemTemplate it)
        {
            UserData data = UserData.Single;
            bool isOwn = data.CheckIsOwn(it.key);
            int index;
            // An item counts as worn only when the equip dictionary has an entry for its
            // ContainsParts and that entry equals its Index; a missing part gives false.
            bool isUse = data.GetEquipDressDic().TryGetValue(it.ContainsParts, out index) && index == it.Index;

            icon.sprite = ResourceManager.GetSprite(it.Icon);
            price.text = it.productPrice.ToString();
            // Each buy mark has one BuyType: 1 shows the price, 2 the video mark, 4 the story
            // mark. Any other value shows none of them, and an owned item hides all three.
            price.gameObject.SetActive(!isOwn && it.BuyType == 1);
            video.SetActive(!isOwn && it.BuyType == 2);
            story.SetActive(!isOwn && it.BuyType == 4);
            // The owned and worn marks never show together, so a worn item shows only the worn
            // mark.
            own.SetActive(isOwn && !isUse);
            use.SetActive(isUse);
        }
    }
}
