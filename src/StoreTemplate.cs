/*
 * Keeps a static table of store products, each with an icon, a purchase id and a price, built on
 * first use. Lookups either match one exact colon-joined key or collect every entry whose key
 * starts with a given prefix.
 */
using System.Collections.Generic;
using System.Text;

public class StoreTemplate {
	public string key;
	public string Icon;
	public string IapId;
	/// <summary>商品价格</summary>
	public float productPrice;

	/// <summary>
	/// Filled once by Dic; Lis and Tem both call Dic first, so neither reads the table empty.
	/// </summary>
	protected static Dictionary<string, StoreTemplate> msData = new Dictionary<string, StoreTemplate>();
	protected static bool msIsInit = false;

	public static List<StoreTemplate> Lis(params object[] keys) {
		Dic();
		string key = string.Empty;
		foreach (var item in keys) {
			// Keys ("NoAds") become "NoAds:", and stored keys get a colon too, so "NoAds" matches
			// but "NoAdsX" would not; no keys matches everything.
			key += item.ToString() + ":";
		}
		List<StoreTemplate> li = new List<StoreTemplate>();
		foreach (var item in msData) {
			if ((item.Key.ToString() + ":").StartsWith(key)) {
				li.Add(item.Value);
			}
		}
		return li;
	}
	/// <summary>获取存有所有商店商品的字典</summary>
	public static Dictionary<string, StoreTemplate> Dic() {
		if (!msIsInit) {
			// The flag stops later calls from adding the keys again, which Add would reject as
			// duplicates.
			msIsInit = true;
			var item = new StoreTemplate();
			item.key = "NoAds";
			item.Icon = string.Empty;
			item.IapId = "st20200318stgnoads";
			item.productPrice = 2.99f;
			msData.Add(item.key, item);

			item = new StoreTemplate();
			item.key = "BuyPre";
			item.Icon = string.Empty;
			item.IapId = "st20200602stgbuypreltxs";
			item.productPrice = 1.99f;
			msData.Add(item.key, item);
		}
		return msData;
	}
	/// <summary>通过传入的多级Key 获取对应的 StoreTemplate对象</summary>
	public static StoreTemplate Tem(params object[] keys) {
		Dic();
		// At least one key is required, since keys[0] is read unconditionally; ("A", "B") becomes
		// "A:B".
		StringBuilder key = new StringBuilder(keys[0].ToString());
		if (keys.Length > 1) {
			for (int i = 1; i < keys.Length; i++) {
				key.Append(":").Append(keys[i].ToString());
			}
		}
		StoreTemplate cell;
		if (msData.TryGetValue(key.ToString(), out cell)) {
			return cell;
		}
		// An unknown key gives null, not an exception.
		return null;
	}

}
