using System.Collections.Generic;
using System.Text;

/// <summary>
/// The outfits and the furniture: the shop lists, the level rewards, the story gifts and the
/// defaults (_01, owned from the start).
/// </summary>
public class ItemTemplate
{
    public string key;
    /// <summary>1 coins, 2 video, 4 premium story (leads to the stories).</summary>
    public int BuyType;
    /// <summary>1 outfit, 2 furniture.</summary>
    public int DressType;
    /// <summary>Coins, for BuyType 1.</summary>
    public int productPrice;
    /// <summary>Sprite path under UI/Texture.</summary>
    public string Icon;
    /// <summary>The category (UserData.DressType name), e.g. "cloth".</summary>
    public string ContainsParts;
    /// <summary>The number in the key: 1 for cloth_01.</summary>
    public int Index;

    protected static Dictionary<string, ItemTemplate> msData = new Dictionary<string, ItemTemplate>();
    protected static bool msIsInit = false;

    public static Dictionary<string, ItemTemplate> Dic()
    {
        if (!msIsInit)
        {
            msIsInit = true;
            // cloth
            Add("cloth_01", 1, 1, 0);
            Add("cloth_02", 1, 1, 100);
            Add("cloth_03", 1, 1, 300);
            Add("cloth_04", 2, 1, 0);
            Add("cloth_06", 2, 1, 0);
            Add("cloth_07", 2, 1, 0);
            Add("cloth_08", 2, 1, 0);
            Add("cloth_09", 2, 1, 0);
            Add("cloth_10", 2, 1, 0);
            Add("cloth_11", 2, 1, 0);
            Add("cloth_12", 4, 1, 0);
            // hair
            Add("hair_01", 1, 1, 0);
            Add("hair_02", 1, 1, 100);
            Add("hair_03", 1, 1, 300);
            Add("hair_04", 2, 1, 0);
            Add("hair_06", 2, 1, 0);
            Add("hair_07", 2, 1, 0);
            Add("hair_08", 2, 1, 0);
            Add("hair_09", 2, 1, 0);
            Add("hair_10", 2, 1, 0);
            Add("hair_11", 2, 1, 0);
            Add("hair_12", 4, 1, 0);
            // shoes
            Add("shoes_01", 1, 1, 0);
            Add("shoes_02", 1, 1, 100);
            Add("shoes_03", 1, 1, 300);
            Add("shoes_04", 2, 1, 0);
            Add("shoes_06", 2, 1, 0);
            Add("shoes_07", 2, 1, 0);
            Add("shoes_08", 2, 1, 0);
            Add("shoes_09", 2, 1, 0);
            Add("shoes_10", 2, 1, 0);
            Add("shoes_11", 2, 1, 0);
            // curtain
            Add("curtain_01", 1, 2, 0);
            Add("curtain_02", 1, 2, 200);
            Add("curtain_03", 2, 2, 0);
            Add("curtain_04", 2, 2, 0);
            // wall
            Add("wall_01", 1, 2, 0);
            Add("wall_02", 1, 2, 200);
            Add("wall_03", 2, 2, 0);
            Add("wall_04", 2, 2, 0);
            // ground
            Add("ground_01", 1, 2, 0);
            Add("ground_02", 1, 2, 200);
            Add("ground_03", 2, 2, 0);
            Add("ground_04", 2, 2, 0);
            // sofa
            Add("sofa_01", 1, 2, 0);
            Add("sofa_02", 1, 2, 200);
            Add("sofa_03", 2, 2, 0);
            Add("sofa_04", 2, 2, 0);
            // light
            Add("light_01", 1, 2, 0);
            Add("light_02", 1, 2, 200);
            Add("light_03", 2, 2, 0);
            Add("light_04", 2, 2, 0);
            // table
            Add("table_01", 1, 2, 0);
            Add("table_02", 1, 2, 200);
            Add("table_03", 2, 2, 0);
            Add("table_04", 2, 2, 0);
            // carpet
            Add("carpet_01", 1, 2, 0);
            Add("carpet_02", 1, 2, 200);
            Add("carpet_03", 2, 2, 0);
            Add("carpet_04", 2, 2, 0);
        }
        return msData;
    }

    /// <summary>The item with the key (parts joined with ":"), or null.</summary>
    public static ItemTemplate Tem(params object[] keys)
    {
        Dic();
        StringBuilder k = new StringBuilder(keys[0].ToString());
        for (int i = 1; i < keys.Length; i++)
            k.Append(":").Append(keys[i].ToString());
        ItemTemplate tem;
        msData.TryGetValue(k.ToString(), out tem);
        return tem;
    }

    /// <summary>Category, index and icon come from the key "category_nn".</summary>
    private static void Add(string key, int buyType, int dressType, int price)
    {
        var t = new ItemTemplate();
        t.key = key; t.BuyType = buyType; t.DressType = dressType; t.productPrice = price;
        t.Icon = "items/" + key; t.ContainsParts = key.Split('_')[0]; t.Index = int.Parse(key.Split('_')[1]);
        msData.Add(t.key, t);
    }
}
