using System.Collections.Generic;

/// <summary>
/// The level table (LevelTemplate) by int id, in id order.
/// </summary>
public class LevelItems
{
    public class LevelItem
    {
        public int key;
        /// <summary>0 none, 1 a story level, 2 a lose story.</summary>
        public int storyType;
        /// <summary>The result of this level may offer a side story.</summary>
        public bool isBranchTip;
        /// <summary>The story's number for a story level.</summary>
        public int storyNum;
    }

    public List<LevelItem> list = new List<LevelItem>();
    private Dictionary<int, LevelItem> dic = new Dictionary<int, LevelItem>();

    public LevelItems()
    {
        var keys = new List<string>(LevelTemplate.Dic().Keys);
        keys.Sort();
        foreach (string k in keys)
        {
            LevelTemplate t = LevelTemplate.Dic()[k];
            LevelItem item = new LevelItem();
            item.key = int.Parse(k);
            item.storyType = t.storyType;
            item.isBranchTip = t.isBranchTip;
            item.storyNum = t.storyNum;
            list.Add(item);
            dic[item.key] = item;
        }
    }

    /// <summary>The level with this id, or null.</summary>
    public LevelItem Tem(int key)
    {
        LevelItem item;
        dic.TryGetValue(key, out item);
        return item;
    }
}
