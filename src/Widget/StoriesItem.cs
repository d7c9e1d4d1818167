using UnityEngine;
using UnityEngine.UI;

namespace Widget
{
    /// <summary>
    /// Side-story cell: the story's name, icon and a lock while its current level is locked.
    /// </summary>
    public class StoriesItem
    {
        /// <summary>
        /// The story shown.
        /// </summary>
        public StoriesItems.StoriesItem bt;
        private Text name;
        private Image icon;
        private GameObject lockMark;

        public static StoriesItem Create(Transform trs)
        {
            StoriesItem item = new StoriesItem();
            item.name = trs.Find("Name").GetComponent<Text>();
            item.icon = trs.Find("Icon").GetComponent<Image>();
            item.lockMark = trs.Find("Lock").gameObject;
            return item;
        }

        public void Refresh(int id)
        {
            bt = Conf.storiesItems.list[id];
            UserData u = UserData.Single;
            LocalizatioTex.SetTex(name, Common.GetString(bt.name));
            icon.sprite = ResourceManager.GetSprite("branchIcon/" + bt.name);
            lockMark.SetActive(!u.CheckBranchLevelUnlokck(bt, u.GetBranchCurrLevel(bt)));
        }
    }
}
