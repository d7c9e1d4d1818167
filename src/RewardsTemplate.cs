/*
 * A lazily built, process-wide table maps string keys to item id strings, with lookup by exact key
 * or by key prefix. Dic fills the shared dictionary on its first call and returns it on every
 * call. Lis and Tem each call Dic before searching, so no caller has to initialise the table
 * first. Both turn their arguments into one string: Tem joins them with ":" for an exact match,
 * while Lis matches whole ":"-separated leading segments.
 */
using System.Collections.Generic;

/// <summary>
///  RewardsTemplate
/// </summary>
public class RewardsTemplate
{
    /// <summary>
    /// Shared by every call and filled once by Dic; entries are never removed by the code here.
    /// </summary>
    protected static Dictionary<string, RewardsTemplate> msData = new Dictionary<string, RewardsTemplate>();
    public string key;
    public string itemId;

    /// <summary>
    /// Once true, Dic skips filling, so the entries are added only once per process.
    /// </summary>
    protected static bool msIsInit = false;

    /// <summary>
    /// Get List
    /// </summary>
    public static List<RewardsTemplate> Lis(params object[] keys)
    {
        Dic();
        // Every key is followed by ":", so Lis(1) gives "1:". With no arguments ks stays empty and
        // every entry matches.
        string ks = string.Empty;
        foreach (object k in keys)
            ks += k.ToString() + ":";
        List<RewardsTemplate> ls = new List<RewardsTemplate>();
        foreach (KeyValuePair<string, RewardsTemplate> p in msData)
        {
            // Adding ":" to the entry key makes the prefix match whole segments: "1:" matches
            // entry "1" but not "10", because "10:" does not start with "1:".
            if ((p.Key.ToString() + ":").StartsWith(ks))
                ls.Add(p.Value);
        }
        // A new list is returned each time and may be empty. Its order follows the dictionary's
        // enumeration.
        return ls;
    }

    /// <summary>
    /// Get Dic
    /// </summary>
    public static Dictionary<string, RewardsTemplate> Dic()
    {
        if (!msIsInit)
        {
            // The flag is set before the entries are added, so a later call returns the table as
            // it stands.
            msIsInit = true;
            RewardsTemplate r;

            r = new RewardsTemplate();
            // Dictionary.Add throws on a duplicate key, so every key in this table must be unique.
            r.key = "1"; r.itemId = "cloth_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "2"; r.itemId = "hair_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "3"; r.itemId = "shoes_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "4"; r.itemId = "cloth_06"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "5"; r.itemId = "hair_06"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "6"; r.itemId = "shoes_06"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "7"; r.itemId = "cloth_07"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "8"; r.itemId = "hair_07"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "9"; r.itemId = "shoes_07"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "10"; r.itemId = "cloth_08"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "11"; r.itemId = "hair_08"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "12"; r.itemId = "shoes_08"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "13"; r.itemId = "curtain_03"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "14"; r.itemId = "wall_03"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "15"; r.itemId = "ground_03"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "16"; r.itemId = "sofa_03"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "17"; r.itemId = "light_03"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "18"; r.itemId = "table_03"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "19"; r.itemId = "carpet_03"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "20"; r.itemId = "cloth_09"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "21"; r.itemId = "hair_09"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "22"; r.itemId = "shoes_09"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "23"; r.itemId = "cloth_10"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "24"; r.itemId = "hair_10"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "25"; r.itemId = "shoes_10"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "26"; r.itemId = "cloth_11"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "27"; r.itemId = "hair_11"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "28"; r.itemId = "shoes_11"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "29"; r.itemId = "curtain_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "30"; r.itemId = "wall_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "31"; r.itemId = "ground_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "32"; r.itemId = "sofa_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "33"; r.itemId = "light_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "34"; r.itemId = "table_04"; msData.Add(r.key, r); 
            r = new RewardsTemplate();
            r.key = "35"; r.itemId = "carpet_04"; msData.Add(r.key, r); 
        }
        // The shared dictionary itself is returned, not a copy, so a caller that changes it also
        // changes what Lis and Tem see.
        return msData;
    }

    /// <summary>
    /// Get Template
    /// </summary>
    public static RewardsTemplate Tem(params object[] keys)
    {
        Dic();
        // At least one key is required: with no arguments, keys[0] throws
        // IndexOutOfRangeException, and a null element throws when ToString is called on it.
        System.Text.StringBuilder k = new System.Text.StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            for (int i = 1; i < keys.Length; i++)
            {
                // Later parts are joined with ":", so Tem(1, 2) looks up "1:2", while Tem(1) looks
                // up "1".
                k.Append(":").Append(keys[i].ToString());
            }
        }
        RewardsTemplate tem;
        // A key that is not found gives null rather than an exception, so callers must check the
        // result.
        if (msData.TryGetValue(k.ToString(), out tem))
        {
            return tem;
        }
        return null;
    }
}
