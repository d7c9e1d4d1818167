/*
 * Holds a fixed table of shop lists, one per category, each a comma list of item keys. Dic fills
 * the table on its first call and returns the same dictionary afterwards. Tem joins its arguments
 * into a key and looks the row up.
 */
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The shop's list per category: the item keys it shows, in order.
/// </summary>
public class RollerTemplate
{
    /// <summary>The category, a UserData.DressType name.</summary>
    public string key;
    /// <summary>Comma list of ItemTemplate keys.</summary>
    public string Items;

    protected static Dictionary<string, RollerTemplate> msData = new Dictionary<string, RollerTemplate>();
    /// <summary>
    /// Without this guard a second fill would call Add with keys already present, and
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    protected static bool msIsInit = false;

    public static Dictionary<string, RollerTemplate> Dic()
    {
        if (!msIsInit)
        {
            // Set before filling, so Tem's own call to Dic later never fills the table a second
            // time.
            msIsInit = true;
            RollerTemplate r;
            r = new RollerTemplate();
            r.key = "cloth"; r.Items = "cloth_01,cloth_02,cloth_03,cloth_04,cloth_06,cloth_07,cloth_08,cloth_09,cloth_10,cloth_11,cloth_12"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "hair"; r.Items = "hair_01,hair_02,hair_03,hair_04,hair_06,hair_07,hair_08,hair_09,hair_10,hair_11,hair_12"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "shoes"; r.Items = "shoes_01,shoes_02,shoes_03,shoes_04,shoes_06,shoes_07,shoes_08,shoes_09,shoes_10,shoes_11"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "curtain"; r.Items = "curtain_01,curtain_02,curtain_03,curtain_04"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "wall"; r.Items = "wall_01,wall_02,wall_03,wall_04"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "ground"; r.Items = "ground_01,ground_02,ground_03,ground_04"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "sofa"; r.Items = "sofa_01,sofa_02,sofa_03,sofa_04"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "light"; r.Items = "light_01,light_02,light_03,light_04"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "table"; r.Items = "table_01,table_02,table_03,table_04"; msData.Add(r.key, r);
            r = new RollerTemplate();
            r.key = "carpet"; r.Items = "carpet_01,carpet_02,carpet_03,carpet_04"; msData.Add(r.key, r);
        }
        return msData;
    }

    /// <summary>The row with the key (parts joined with ":"), or null.</summary>
    public static RollerTemplate Tem(params object[] keys)
    {
        Dic();
        // At least one argument is needed, since keys[0] is read unguarded. Tem("cloth") looks up
        // "cloth", while Tem("cloth", 1) looks up "cloth:1", which no row has. All keys here are
        // single words, so only one-argument calls find a row.
        StringBuilder k = new StringBuilder(keys[0].ToString());
        for (int i = 1; i < keys.Length; i++)
            k.Append(":").Append(keys[i].ToString());
        RollerTemplate tem;
        // When the key is missing, TryGetValue leaves tem null, which is what the caller gets
        // back.
        msData.TryGetValue(k.ToString(), out tem);
        return tem;
    }
}
