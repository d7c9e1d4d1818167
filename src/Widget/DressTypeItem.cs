/*
 * Caches a category tab's Name text and Select node in Create. After that, Refresh sets the label
 * and OnSelect toggles the mark, each on its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Widget
{
    /// <summary>
    /// Shop category tab: its name and a selected mark.
    /// </summary>
    public class DressTypeItem
    {
        private Text name;
        private GameObject select;

        public static DressTypeItem Create(Transform trs)
        {
            DressTypeItem item = new DressTypeItem();
            item.name = trs.Find("Name").GetComponent<Text>();
            item.select = trs.Find("Select").gameObject;
            return item;
        }

        public void Refresh(string typeName)
        {
            name.text = typeName;
        }

        /// <summary>
        /// Changes only this tab's mark; other tabs keep whatever state they had.
        /// </summary>
        public void OnSelect(bool isSelect)
        {
            select.SetActive(isSelect);
        }
    }
}
