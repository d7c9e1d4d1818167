/*
 * Holds a fixed table of level rows, keyed by the strings "1001" through "1122", in a static
 * dictionary and answers lookups on it. Dic fills the dictionary from hard-coded assignments on
 * its first run and returns the same shared instance after that. Lis and Tem each call Dic first,
 * so callers need no separate setup step. Tem joins its arguments with colons into one exact key,
 * while Lis turns its arguments into a colon-terminated prefix and collects every row whose key
 * matches it. Rows are class instances handed out by reference, so a change to a returned row is
 * seen by every later lookup.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// LEVEL数据表
/// </summary>
public class LevelTemplate
{
    /// <summary>
    /// Lookup string for the row. Dic uses it as the dictionary key, so each row's value must be
    /// distinct. Tem finds the row only when its joined arguments equal this string exactly.
    /// </summary>
    public string key;
    
    /// <summary>
    /// 比对数值
    /// </summary>
	public string Bar;
    
    /// <summary>
    /// 获取金币
    /// </summary>
	public string coins;
    
    /// <summary>
    /// 奖励故事类型
	/// 0：无；1：获胜奖励故事；2；失败奖励故事
    /// </summary>
	public int storyType;
    
    /// <summary>
    /// 是否为分支标签
    /// </summary>
	public bool isBranchTip;
    
    /// <summary>
    /// 故事索引
	/// 奖励故事
    /// </summary>
	public int storyNum;

    /// <summary>
    /// Shared by all callers and filled once by Dic, which also returns this same instance.
    /// Anything a caller adds, removes or edits through that return value changes what Lis and Tem
    /// see afterward.
    /// </summary>
    protected static Dictionary<string, LevelTemplate> msData = new Dictionary<string, LevelTemplate>();
    
    /// <summary>
    /// Set to true at the start of the first Dic call, and nothing in the shown code resets it.
    /// That stops the rows from being added a second time, which would make Dictionary.Add throw on
    /// the first repeated key.
    /// </summary>
    protected static bool msIsInit = false;

    /// <summary>
    /// 从一个合集中寻找到所有满足条件的数据
    /// </summary>
    public static List<LevelTemplate> Lis(params object[] keys) 
    { 
        // Makes sure the table is filled before the scan below. Without this call, a first call to
        // Lis would search an empty dictionary and get back an empty list.
        Dic();
        
        // Each argument goes through ToString and gets a colon after it, so the arguments 1001 and
        // "1001" both give the prefix "1001:". A null argument makes ToString throw a
        // NullReferenceException. With no arguments the prefix stays empty, every stored key
        // passes the StartsWith test below, and the whole table is returned.
        string expectValue = string.Empty;
        foreach (var key in keys)
        {
            expectValue += key.ToString() + ":";
        }
        // A new list is built on each call, so an empty list, not null, comes back when nothing
        // matches.
        var result = new List<LevelTemplate>();
        
        // Visits every entry, so the cost grows with the table size (122 rows here). Results
        // follow the dictionary's enumeration order, which Dictionary does not guarantee to match
        // insertion order.
        foreach (var pair in msData)
        {
            // The stored key also gets a trailing colon, so the prefix only matches whole
            // segments. Lis(100) builds "100:", and "1001:" does not start with it, so row 1001 is
            // skipped; Lis(1001) builds "1001:" and matches that row. None of the keys in this
            // table contain a colon, so two or more arguments match nothing: "1001:" does not
            // start with "1001:5:".
            if ((pair.Key.ToString() + ":").StartsWith(expectValue))
            {
                // Adds the stored row object itself, so edits made through the returned list also
                // change the dictionary entry.
                result.Add(pair.Value);
            }
        }
        return result;
    }

    /// <summary>
    /// 初始化数据字典
    /// </summary>
    public static  Dictionary<string, LevelTemplate> Dic() 
	{ 
        // The fill runs only while msIsInit is false. Every later call skips straight to the
        // return and hands back the already-filled dictionary.
        if (!msIsInit)
        {
            msIsInit = true;
            
			// One variable is reused for every row. Each block creates a fresh object, sets all
			// six fields and adds it under its own key, so the dictionary ends up holding 122
			// separate objects. Reusing the variable is harmless because Add stores the object
			// reference, not the variable.
			LevelTemplate m0 = new LevelTemplate();
			m0.key = "1001";
			m0.Bar = "30";
			m0.coins = "10";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			// Add throws an ArgumentException if the key is already present, so any row added to
			// this block needs a key not used anywhere else in it.
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1002";
			m0.Bar = "30";
			m0.coins = "10";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			// Bar is "40" on every third key starting here (1003, 1006, 1009 and so on up to
			// 1120), which are exactly the keys where key minus 1000 divides by 3. Every other row
			// has "30".
			m0.key = "1003";
			m0.Bar = "40";
			m0.coins = "10";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1004";
			m0.Bar = "30";
			// coins is "10" for keys 1001 to 1003, "20" for this row only, and "30" for every row
			// from 1005 through 1122.
			m0.coins = "20";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1005";
			m0.Bar = "30";
			m0.coins = "30";
			// First row with storyType 1. In this table only storyType 1 rows carry a nonzero
			// storyNum, and those values rise by one, from 1 here to 30 at key 1122. So a row's
			// storyNum equals its position among the storyType 1 rows.
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 1;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1006";
			m0.Bar = "40";
			m0.coins = "30";
			// First storyType 2 row. Every storyType 2 row comes directly after a storyType 1 row
			// (1005 then 1006, 1008 then 1009, and so on), and all of them keep storyNum at 0.
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1007";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1008";
			m0.Bar = "30";
			m0.coins = "30";
			// This storyType 1 row comes three keys after 1005. After it, consecutive storyType 1
			// rows sit four keys apart, except 1029 and 1050, which each come five keys after the
			// previous one.
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 2;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1009";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1010";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			// First row with isBranchTip true; no earlier key sets it. From here on the flag
			// appears on scattered rows, either with storyType 0 (as here) or with storyType 2.
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1011";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1012";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 3;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1013";
			m0.Bar = "30";
			m0.coins = "30";
			// This row carries storyType 2 and isBranchTip true together. The two fields vary
			// independently in this table: 1006 and 1009 have storyType 2 without the flag, and
			// 1010 has the flag with storyType 0.
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1014";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1015";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1016";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 4;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1017";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1018";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1019";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1020";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			// storyNum 5 on the fifth storyType 1 row. The values are literals, so inserting a new
			// storyType 1 row between existing ones does not renumber the later rows.
			m0.storyNum = 5;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1021";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1022";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1023";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1024";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 6;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1025";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1026";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1027";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1028";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			// Key 1029 is five keys after the previous storyType 1 row at 1024, one of the two
			// wider gaps in the sequence.
			m0.key = "1029";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 7;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1030";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1031";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1032";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1033";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			// storyNum 8 on a row whose Bar is "40". Bar follows only the every-third-key rule, so
			// storyType 1 rows get either Bar value depending on where their key falls.
			m0.storyNum = 8;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1034";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1035";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1036";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1037";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 9;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1038";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1039";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1040";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1041";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 10;
			// storyNum 10. Each storyType 1 row here is followed by a storyType 2 row, in this
			// case 1042.
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1042";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1043";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1044";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1045";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 11;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1046";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1047";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1048";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1049";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			// Key 1050 is the second five-key gap after 1045. Every later storyType 1 row, up to
			// 1122, comes exactly four keys after the one before it.
			m0.key = "1050";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 12;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1051";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1052";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1053";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1054";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 13;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1055";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1056";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1057";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1058";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 14;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1059";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1060";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1061";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			// A row with storyType 0, isBranchTip false and storyNum 0. Most rows in the table
			// have this same set of values and differ only in key and Bar.
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1062";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 15;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1063";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1064";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1065";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1066";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 16;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1067";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1068";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1069";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1070";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 17;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1071";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1072";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1073";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1074";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 18;
			// storyNum 18. By this point the storyType 1, storyType 2 and storyType 0 rows repeat
			// in the same four-key rhythm that started at 1050.
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1075";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1076";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1077";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1078";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 19;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1079";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1080";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1081";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1082";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 20;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1083";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1084";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1085";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1086";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 21;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1087";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1088";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			// Branch-tip row with storyType 0, like 1010, 1022 and 1100. Its neighbours 1083 and
			// 1091 carry the flag together with storyType 2.
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1089";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1090";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 22;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1091";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1092";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1093";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1094";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 23;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1095";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1096";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1097";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1098";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 24;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1099";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1100";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			// Key 1100 keeps the same field layout as every other row. Lis(1100) matches only this
			// row, because the trailing colons stop "1100:" from matching keys such as "11001".
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1101";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1102";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 25;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1103";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1104";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1105";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1106";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 26;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1107";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1108";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1109";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1110";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 27;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1111";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1112";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1113";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1114";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 28;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1115";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1116";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1117";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1118";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 29;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1119";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 2;
			// Key 1119 is the last row with isBranchTip true. The three rows after it all have the
			// flag false.
			m0.isBranchTip = true;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1120";
			m0.Bar = "40";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			m0 = new LevelTemplate();
			m0.key = "1121";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 0;
			m0.isBranchTip = false;
			m0.storyNum = 0;
			msData.Add(m0.key, m0);
			// Last row: key 1122, storyType 1 and storyNum 30. It is the only storyType 1 row with
			// no storyType 2 row after it, because no higher key exists.
			m0 = new LevelTemplate();
			m0.key = "1122";
			m0.Bar = "30";
			m0.coins = "30";
			m0.storyType = 1;
			m0.isBranchTip = false;
			m0.storyNum = 30;
			msData.Add(m0.key, m0);
		}
		
		// The same dictionary instance is returned on every call, whether or not this call did the
		// filling.
		return msData; 
	}

    /// <summary>
    /// 获取一个模板类实例
    /// 以冒号连接多个Key作为查找键
    /// </summary>
    public static LevelTemplate Tem(params object[] keys) 
	{
        // Fills the table on first use, as in Lis; without it an early Tem call would find nothing
        // and return null.
        Dic();
        
        // At least one argument is required: with no arguments, keys[0] throws an
        // IndexOutOfRangeException, and a null first argument throws on ToString.
        var k = new StringBuilder(keys[0].ToString());
        if (keys.Length > 1)
        {
            // Each further argument is added after a colon with no trailing colon, the opposite of
            // Lis. Tem(1001) gives "1001" and finds that row, while Tem("10", "01") gives "10:01"
            // and finds nothing, since no stored key contains a colon.
            for (var i = 1; i < keys.Length; i++)
            {
                k.Append(":").Append(keys[i].ToString());
            }
        }

        LevelTemplate result;
        // TryGetValue avoids a KeyNotFoundException, so a missing key returns null and callers
        // must check the result before reading its fields.
        return msData.TryGetValue(k.ToString(), out result) 
            ? result 
            : null;
    }
}
