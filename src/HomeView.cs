/*
 * Drives the home screen. Awake finds child objects by fixed paths and hooks up click and toggle
 * handlers. It subscribes to two MsgHandle messages, then shows or hides controls based on
 * platform, ad package, purchase state and notch. Most handlers leave the screen by closing this
 * window and opening another one, or by loading the game scene once the level's resources are
 * ready. Purchases and restores end by dispatching On_PAI_SUCCESS, which this same view receives
 * to hide its ad buttons. REFRESH_GOLD re-runs the shop badge scan, and OnDestroy removes both
 * subscriptions.
 */
using MiniFramework;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Widget;

public class HomeView : BaseView
{
	private Transform             settingCon;
	private Transform             leftUp;
	private Transform             logoCon;
	private Transform             upCon;
	private HomeAni               ani;
	private MarkButton            plotBtn;
	private MarkButton            dressBtn;
	private MarkButton            decorationBtn;
	private Transform             noAdsBtn;
	private Transform             restoreBtn;
	private Toggle                musicToggle;
	private Toggle                voiceToggle;
	private Toggle                shakeToggle;
	private Toggle                gdprToggle;
	private Transform             levelBtn;
	private Transform             oppo;
	private Text                  vivoTex;
	private Text                  levelTex;
	private RectTransform         CrossPromo;

	void Awake()
	{
		Transform tf = transform;
		// Each Find path must exist in the prefab. A missing child returns null, and the next
		// GetComponent, Create or RegistEvent call on it fails, which aborts the rest of Awake.
		settingCon = tf.Find("SettingCon");
		logoCon = tf.Find("logoCon");
		leftUp = tf.Find("LeftUp");
		upCon = tf.Find("SettingCon/Up");
		ani = HomeAni.Create(tf);
		voiceToggle = tf.Find("SettingCon/Up/Voice").GetComponent<Toggle>();
		musicToggle = tf.Find("SettingCon/Up/Music").GetComponent<Toggle>();
		shakeToggle = tf.Find("SettingCon/Up/Snake").GetComponent<Toggle>();
		gdprToggle = tf.Find("SettingCon/Up/Gdpr").GetComponent<Toggle>();
		restoreBtn = tf.Find("SettingCon/Up/Restore");
		noAdsBtn = tf.Find("NoAds");
		vivoTex = tf.Find("SettingCon/Vivo").GetComponent<Text>();
		levelTex = tf.Find("LevelTex").GetComponent<Text>();
		oppo = tf.Find("Oppo");
		levelBtn = tf.Find("Level");
		dressBtn = MarkButton.Create(tf.Find("DressButton"));
		decorationBtn = MarkButton.Create(tf.Find("DecorationButton"));
		plotBtn = MarkButton.Create(tf.Find("Plot"));
		CrossPromo = tf.Find("CrossPromoView").GetComponent<RectTransform>();

		MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 0, true);

		EventHandle.RegistEvent<EventHandle.Click>(tf.Find("ClickArea"), OnStartGame);
		EventHandle.RegistEvent<EventHandle.Click>(tf.Find("LeftUp/Setting"), OnSetting);
		EventHandle.RegistEvent<EventHandle.Click>(tf.Find("SettingCon/Close"), OnCloseSetting);
		EventHandle.RegistEvent<EventHandle.Click>(tf.Find("LeftUp/Rank"), OnRank);
		EventHandle.RegistEvent<EventHandle.Click>(tf.Find("LeftUp/Share"), OnShare);
		EventHandle.RegistEvent<EventHandle.Click>(levelBtn, OnLevel);
		EventHandle.RegistEvent<EventHandle.Click>(plotBtn.transform, OnPlot);
		EventHandle.RegistEvent<EventHandle.Click>(restoreBtn, OnRestore);
		EventHandle.RegistEvent<EventHandle.Click>(noAdsBtn, OnNoAds);
		EventHandle.RegistEvent<EventHandle.Click>(dressBtn.transform, OnDress);
		EventHandle.RegistEvent<EventHandle.Click>(decorationBtn.transform, OnDecoration);

		// Every child of SettingCon/Url gets the same handler. OnOpenUrl tells them apart only by
		// GameObject name.
		Transform urlCon = tf.Find("SettingCon/Url");
		for (int i = 0; i < urlCon.childCount; i++) {
			EventHandle.RegistEvent<EventHandle.Click>(urlCon.GetChild(i), OnOpenUrl);
		}

		// These must stay paired with the Remove calls in OnDestroy, because the MsgHandle
		// singleton otherwise keeps holding this view's methods after it is destroyed.
		MsgHandle.Instance.Add(Define.Msg.On_PAI_SUCCESS, OnPAISuccess);
		MsgHandle.Instance.Add(Define.Msg.REFRESH_GOLD, RefreshBtnsMark);

		voiceToggle.onValueChanged.AddListener(OnVoice);
		musicToggle.onValueChanged.AddListener(OnMusic);
		shakeToggle.onValueChanged.AddListener(OnSnake);
		gdprToggle.onValueChanged.AddListener(OnGdpr);
		// The toggles are inverted: isOn means the feature is off, so enabled music shows an
		// unchecked toggle. The listeners are attached first, so setting isOn here runs the
		// handlers whenever the value actually changes, and that also updates the Background
		// image.
		musicToggle.isOn = !Voice.GetMusic();
		voiceToggle.isOn = !Voice.GetVoice();
		shakeToggle.isOn = !UserData.Single.isShake;

		if (WJUtils.IsIPad()) {
			shakeToggle.gameObject.SetActive(false);
		}

		// Both purchase buttons hide for the domestic ad package, after no-ads is owned, or when
		// IAP is disabled. Otherwise No Ads is shown. The restore button is left as the prefab has
		// it unless the Android check below hides it.
		if (Common.IsDomesticAdPackage() || UserData.Single.isNoADS || Common.IsIapDisabled()) {
			restoreBtn.gameObject.SetActive(false);
			noAdsBtn.gameObject.SetActive(false);
		}
		else if (!UserData.Single.isNoADS) {
			noAdsBtn.gameObject.SetActive(true);
		}

		if (Application.platform == RuntimePlatform.Android) {
			restoreBtn.gameObject.SetActive(false);
		}

		// On notched screens the top-left buttons and the logo move down 85 local units, so a y of
		// 0 becomes -85.
		if (WJUtils.IsIphoneXSeries() || WJUtils.IsAndroidNotchSupport()) {
			var l = leftUp.localPosition;
			leftUp.localPosition = new Vector3(l.x,l.y-85, l.z);
			l = logoCon.localPosition;
			logoCon.localPosition = new Vector3(l.x,l.y-85, l.z);
		}

		// The domestic package drops share, rank and the tip, and re-centres the settings row. It
		// always shows the GDPR toggle, which there opens a privacy page instead of the consent
		// flow.
		if (Common.IsDomesticAdPackage()) {
			tf.Find("LeftUp/Share").gameObject.SetActive(false);
			tf.Find("SettingCon/Tip").gameObject.SetActive(false);
			tf.Find("LeftUp/Rank").gameObject.SetActive(false);

			upCon.transform.localPosition = Vector3.zero;
			gdprToggle.gameObject.SetActive(true);
		}
		else if (Gdpr.IsEu()) {
			gdprToggle.gameObject.SetActive(true);
		}
		else {
			gdprToggle.gameObject.SetActive(false);
		}

		// The plot button needs sidestory set to 1 and progress past the branch level. For
		// example, with unlockBranchId 1010, maxUnlockLevel must be at least 1011. Its badge stays
		// on until OnPlot sets isBranchMark.
		plotBtn.active = Define.sidestory == 1 && UserData.Single.maxUnlockLevel >= (Define.unlockBranchId + 1);
		plotBtn.markActive = !UserData.Single.isBranchMark;

		oppo.gameObject.SetActive(false);
		vivoTex.gameObject.SetActive(false);

		GoldView.Show();

		if (Common.IsDomesticAdPackage()) {
			urlCon.gameObject.SetActive(false);
		}

		RefreshLevel();
		RefreshBtnsMark();
		OnHomeCrossActive();
	}

    /// <summary>
    /// If the branch-map flag is already set when the view starts, it goes straight into
    /// StoriesView.
    /// </summary>
    protected override void Start()
    {
        if (UserData.isBranchMap)
            UIManager.OpenWindow<StoriesView>();
    }

    public override void Close()
    {
        // These dispatches happen before base.Close, so listeners receive them while this view
        // still exists.
        MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 0, false);
        MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 7, true);
        OnHomeCrossActive();
        base.Close();
    }

	protected override void OnDestroy()
	{
		MsgHandle.Instance.Remove(Define.Msg.On_PAI_SUCCESS, OnPAISuccess);
		MsgHandle.Instance.Remove(Define.Msg.REFRESH_GOLD, RefreshBtnsMark);
		base.OnDestroy();
	}

	private void RefreshLevel()
	{
		// Levels are numbered from 1001, so currLevel 1001 shows as 1 in the localised format
		// string.
		LocalizatioTex.SetTex(levelTex,string.Format(Common.GetString("10037"), UserData.Single.currLevel - 1000));
	}

	private void RefreshGuideView()
	{
		// Because this runs from RefreshBtnsMark, every REFRESH_GOLD message can reopen the guide
		// while gold is at least 200 and GuideActive is still true.
		if (UserData.Single.gold >= 200 && UserData.Single.GuideActive) {
			UIManager.OpenWindow<GuidView>();
		}
	}

	private void RefreshBtnsMark()
	{
		// Scans every item template. A badge turns on when at least one coin item (BuyType 1) is
		// unowned and affordable: DressType 1 counts for the dress button and DressType 2 for
		// decoration. For example, with 300 gold, an unowned DressType 1 item priced 250 lights
		// the dress badge, while one priced 350 does not.
		RefreshGuideView();
		bool dressMark = false;
		bool decorationMark = false;
		int gold = UserData.Single.gold;
		UserData data = UserData.Single;

		foreach (ItemTemplate t in ItemTemplate.Dic().Values) {
			if (t.BuyType == 1) {
				if (t.DressType == 1
					&& !data.CheckIsOwn(t.key) && t.productPrice <= gold) {
					dressMark = true;
				} else if (t.DressType == 2
						   && !data.CheckIsOwn(t.key) && t.productPrice <= gold) {
					decorationMark = true;
				}
			}
		}

		dressBtn.markActive = dressMark;
		decorationBtn.markActive = decorationMark;
	}

    /// <summary>
    /// LevelView calls this with false when it opens and with true when it closes.
    /// </summary>
    public void OnPlayAni(bool isSHow)
    {
        ani.Open(isSHow);
    }

	private void OnDress(GameObject go)
	{
		// Passes 1 as DressUpView's init argument, the same number RefreshBtnsMark uses for dress
		// items.
		MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, false);
		API.ShowOrHideBanner(false);
		UIManager.CloseWindow<HomeView>();
		UIManager.OpenWindow<DressUpView>(-1, null, new object[] { 1 });
		CameraController.Instanse.MoveCamera();
	}

	private void OnDecoration(GameObject go)
	{
		// Clearing GuideActive stops RefreshGuideView from reopening the guide. Decoration opens
		// DressUpView with 2, matching the DressType used for the decoration badge.
		if (UserData.Single.GuideActive)
		{
			 UserData.Single.GuideActive = false;
		}
		UIManager.CloseWindow<GuidView>();
		API.ShowOrHideBanner(false);
		UIManager.CloseWindow<HomeView>();
		UIManager.OpenWindow<DressUpView>(-1, null, new object[] { 2 });
		CameraController.Instanse.MoveCamera();
	}

	private void OnStartGame(GameObject go)
	{
		// Scene loading waits for the current level's resources. If loading fails, nothing happens
		// and the player stays on this screen.
		Map.CheckAndLoadRes(UserData.Single.currLevel, (bool succ) => {
			if (succ) {
				MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.HOME_START);
				API.LoadSceneAnysc(API.Scene.GAMESCENE, API.LoadNormalLevel);
			}
		});
	}
	
	private IEnumerator Delay()
	{
		yield return new WaitForSeconds(1); //等待一秒
		Close();
	}

	#region 设置
	private void OnSetting(GameObject g)
	{
		// Repeated taps flip the panel open and closed, but each tap still hides gold and the
		// guide. Only OnCloseSetting turns them back on.
		MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
		settingCon.gameObject.SetActive(!settingCon.gameObject.activeSelf);
		MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, false);
		MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 7, false);
	}

	private void OnCloseSetting(GameObject g)
	{
		MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 7, true);
		settingCon.gameObject.SetActive(false);
		MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
		MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, true);
	}

	private void OnVoice(bool isOn)
	{
		// With the inverted toggle, isOn false means sound was just enabled, so the click sound is
		// played only when it can be heard.
		voiceToggle.transform.Find("Background").GetComponent<Image>().enabled = !isOn;
		Voice.SetVoice(!isOn);

		if (!isOn)
			Common.PlaySoundEffect("Common:button");
	}

	private void OnMusic(bool isOn)
	{
		musicToggle.transform.Find("Background").GetComponent<Image>().enabled = !isOn;
		// Same inversion: the Background image shows while the toggle is off, which is when music
		// is enabled.
		Voice.SetMusic(!isOn, true);
	}

	private void OnSnake(bool isOn)
	{
		shakeToggle.transform.Find("Background").GetComponent<Image>().enabled = !isOn;
		// The haptic pulse fires only when vibration has just been switched on.
		UserData.Single.isShake = !isOn;

		if (!isOn)
			Common.PlayUIImpactFeedback(2);
	}

	private void OnGdpr(bool isOn)
	{
		// Domestic builds open a privacy page, either a fixed one or one taken from localised
		// string 10029. Other builds reset the top GDPR tip flag and hand over to the consent
		// flow.
		if (Common.IsDomesticAdPackage())
		{
			if (AppsFlyerEventHelper.IsGarverenVersion())
				WJUtils.OpenURL("https://privacy.example/privacy.html", true);
			else
				WJUtils.OpenURL(Common.GetString("10029"), true);
		}
		else
		{
			TopGdprTips.isshow = false;
			Gdpr.ChangeToThis(3, API.StartGame, API.GDPR_MT);
		}
	}
	#endregion

	private void OnLevel(GameObject g)
	{
		UIManager.OpenWindow<LevelView>();
	}

	private void OnPlot(GameObject g)
	{
		// The flag is saved before the badge update, so the badge goes off and stays off on later
		// Awakes.
		UserData.Single.isBranchMark = true;
		plotBtn.markActive = !UserData.Single.isBranchMark;
        UIManager.OpenWindow<StoriesView>();
		UserData.Single.SendPremiumStoryMT(UserData.PremiumStoryType.home);
	}

	private void OnRank(GameObject g)
	{
		Social.ShowLeaderboardUI();
	}

	private void OnPAISuccess()
	{
		// this != null uses Unity's overloaded equality, so a message arriving after the view was
		// destroyed does nothing.
		if (this != null && noAdsBtn != null && restoreBtn != null) {
			noAdsBtn.gameObject.SetActive(false);
			restoreBtn.gameObject.SetActive(false);
		}
	}

	private void OnNoAds(GameObject g)
	{
		StoreTemplate t = StoreTemplate.Tem("NoAds");
		// Success is broadcast instead of handled here, so OnPAISuccess hides the buttons the same
		// way for a purchase or a restore.
		UserData.Single.Buy(t.key, UserData.IapType.NoAds, t.IapId, UserData.IapFrom.Home, () => {
			MsgHandle.Instance.Dispatcher(Define.Msg.On_PAI_SUCCESS);
		});
	}

	private void OnRestore(GameObject go)
	{
		UserData.Single.RestorePurchase(() => {
			MsgHandle.Instance.Dispatcher(Define.Msg.On_PAI_SUCCESS);
		});
	}

	private void OnShare(GameObject g)
	{
		// The share icon is written to disk only once, by encoding the bundled texture to PNG. The
		// texture is then unloaded, because later shares reuse the file.
		if (!System.IO.File.Exists(Common.GetShareIconPath())) {
			var icon = Resources.Load<Texture2D>("ShareIcon");
			System.IO.File.WriteAllBytes(Common.GetShareIconPath(), icon.EncodeToPNG());
			Resources.UnloadAsset(icon);
		}
		NCUtils.ShareMore(Common.GetString("10025"), "market://details?id=com.example.savethegirl", Common.GetShareIconPath());
	}

	private void OnOpenUrl(GameObject g)
	{
		// The child's GameObject name is the key into Define.Url, so renaming a child under
		// SettingCon/Url changes which address it opens.
		Application.OpenURL(Define.Url[g.name]);
	}

	private void OnOppoTip(GameObject go)
	{
	}

	public void OnHomeCrossActive()
	{ 

	}
}
