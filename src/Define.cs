using System.Collections.Generic;

/// <summary>
/// Message names and the game's switches (the values a remote config would set; the defaults are
/// the ones the main flow runs on).
/// </summary>
public class Define
{
    /// <summary>
    /// Message names for MsgHandle; each value is its own name.
    /// </summary>
    public class Msg
    {
        public const string ABTest_Init = "ABTest_Init";
        public const string CHANGE_DECORATION = "CHANGE_DECORATION";
        public const string CHANGE_SKIN = "CHANGE_SKIN";
        public const string GAME_START_MT_TAG = "GAME_START_MT_TAG";
        public const string GUIDE_SHOW = "GUIDE_SHOW";
        public const string HOME_CROSS = "HOME_CROSS";
        public const string LEVEL_END = "LEVEL_END";
        public const string On_PAI_SUCCESS = "On_PAI_SUCCESS";
        public const string REFRESH_GOLD = "REFRESH_GOLD";
        public const string RESET_MARK = "RESET_MARK";
        public const string SELECT_ERROR = "SELECT_ERROR";
        public const string SELECT_OK = "SELECT_OK";
        public const string SHOW_ACTION = "SHOW_ACTION";
        public const string SHOW_DRESS_EFF = "SHOW_DRESS_EFF";
        public const string SHOW_OR_SHIDE_GOLD = "SHOW_OR_SHIDE_GOLD";
        public const string SHOW_RESULT_CROSS = "SHOW_RESULT_CROSS";
        public const string STORIES_PURCHASE_SUCC = "STORIES_PURCHASE_SUCC";
        public const string Speed = "Speed";
    }

    /// <summary>After a loss or a result: 1 restarts the level in place (Home button shown), 0 goes back to the dress scene.</summary>
    public static int gameFlow = 1;
    /// <summary>1 turns the side stories on.</summary>
    public static int sidestory = 1;
    /// <summary>The Plot button shows once the player has passed this level.</summary>
    public static int unlockBranchId = 1003;
    /// <summary>The result screen's Double pays the level's coins this many times.</summary>
    public static int Vedio_Double = 2;
    /// <summary>Coins a revive costs.</summary>
    public static int Relive_cost = 100;
    /// <summary>The third option shows: 1 on the first choice only, 2 on every choice, 3 from the second choice on.</summary>
    public static int trirdrdOption = 2;
    /// <summary>1 shows the speed button on choices passed before.</summary>
    public static int Speed_x2 = 1;
    /// <summary>1 offers the revive by video only.</summary>
    public static int RVrevive_only = 0;
    /// <summary>1 skips the interstitial after a coin revive.</summary>
    public static int CoinsRevive_noInterstitial = 0;
    /// <summary>1 moves the result interstitial to the Continue tap.</summary>
    public static int interstitial_newPlacement = 0;
    /// <summary>1 loads the first ten levels from Conf/ABTest.</summary>
    public static int optimizeLevel = 0;
    /// <summary>1 uses the win-menu info type for the outfit window.</summary>
    public static int mrec = 0;
    /// <summary>The language of the texts.</summary>
    public static string Nationa = "english";

    /// <summary>
    /// The settings panel's link buttons, by object name.
    /// </summary>
    public static Dictionary<string, string> Url = new Dictionary<string, string>
    {
        {"Privacy", "https://example.com/privacy"},
        {"Terms", "https://example.com/terms"}
    };
}
