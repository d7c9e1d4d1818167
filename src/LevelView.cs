/*
 * Level picker built on a LoopLayoutGrid, which passes each cell index and transform to Refresh.
 * Index i stands for level id i + 1001. The id is written into the transform's name, and the click
 * handler from OnCreate parses it back, so a reused transform always starts the level it last
 * showed. Init must run on every open to reload the current and unlocked levels and jump to the
 * current cell. It also pauses the home animation that OnClose restarts.
 */
using MiniFramework;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class LevelView : BaseView
{
	private LoopLayoutGrid llg;
	private Vector2 space;
	private Vector2 size;

	private Image currImg;
	private Image lockImg;
	private Image finishImg;
	private Tween tween;

	private int tweenTrsIndex = -1;

	private int currLevel;

	private int passLevel;

	void Awake()
	{
		// The window is kept rather than destroyed on close, so Awake's layout scaling runs once
		// and Init does the per-open work.
		closeIsDestroy = false;
		currImg = transform.Find("curr").GetComponent<Image>();
		lockImg = transform.Find("lock").GetComponent<Image>();
		finishImg = transform.Find("finish").GetComponent<Image>();

		llg = transform.Find("Con/ScrollView/Viewport/Content").GetComponent<LoopLayoutGrid>();
		space = llg.spacing;
		size = llg.cellSize;
		EventHandle.RegistEvent<EventHandle.Click>(transform.Find("Con/CloseBtn"), OnClose);

		if (WJUtils.IsIphoneXSeries () || WJUtils.IsAndroidNotchSupport()) {
			Transform title = transform.Find ("Con/Tittle");
			Vector3 l = title.localPosition;
			title.localPosition = new Vector3 (l.x, l.y - 90, l.z);
		}

		// Screens narrower than the reference ratio shrink the cells, spacing and template by the
		// same factor. For example, 1080x2160 gives 0.5, so rat is about 0.893 and a 200-unit cell
		// becomes about 179.
		if (Screen.width * 1f / Screen.height < 0.55979455f) {
			float rat = Screen.width * 1f / Screen.height / 0.55979455f;
			llg.cellSize = new Vector2 (size.x * rat, size.y * rat);
			llg.spacing = new Vector2 (space.x * rat, space.y * rat);
			Vector2 v = llg.template.sizeDelta;
			llg.template.sizeDelta = new Vector2 (v.x * rat, v.y * rat);
		}

		llg.onCreateCellCall = OnCreate;
		llg.onRefreshCellCall = Refresh;
	}

	public void OnClose(GameObject g)
	{
		Close();
		MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 1, true);
		MsgHandle.Instance.Dispatcher(Define.Msg.GUIDE_SHOW, true);
        UIManager.GetWindow<HomeView>().OnPlayAni(true);
        MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, true);
	}

	public override void Init(params object[] objects)
	{
		base.Init();
		currLevel = UserData.Single.currLevel;
		passLevel = UserData.Single.maxUnlockLevel;
		llg.totalCount = (uint)(UserData.Single.maxLevelCnt);
		llg.Reset();
		// Scrolls to the current level: level 1005 is cell 4.
		llg.GoToCell(currLevel - 1001, 0);
        UIManager.GetWindow<HomeView>().OnPlayAni(false);
		MsgHandle.Instance.Dispatcher(Define.Msg.HOME_CROSS, 1, false);
		MsgHandle.Instance.Dispatcher(Define.Msg.SHOW_OR_SHIDE_GOLD, false);
		MsgHandle.Instance.Dispatcher (Define.Msg.GUIDE_SHOW, false);
	}

	private void OnCreate(int id, Transform trs, int index)
	{
		// The level id is read from the name at click time rather than captured, because Refresh
		// renames recycled transforms. Locked levels only show a message.
		EventHandle.RegistEvent<EventHandle.Click>(trs, (go) => {
			int levelId = int.Parse(go.name);
			if (levelId <= UserData.Single.maxUnlockLevel) {
				Map.CheckAndLoadRes(levelId, (bool success) => {
					if (success) {
						UserData.Single.currLevel = levelId;
						MsgHandle.Instance.Dispatcher(Define.Msg.GAME_START_MT_TAG, UserData.GameStartType.LEVEL_SELECT);
						API.LoadSceneAnysc(API.Scene.GAMESCENE, API.LoadNormalLevel);
					}
				});
			} else {
				MessageBox.Create(Common.GetString("10016"));
			}
        });
	}


	private void Refresh(int id, Transform trs, int trsIndex)
	{
		int levelId = id + 1001;
		Image img = trs.Find("Image").GetComponent<Image>();
		Transform nameTex = trs.Find("Name");
		if (levelId == currLevel) {
			// The current level's cell has moved to another transform. Kill(true) completes the
			// old pulse so its scale is left at the end value, and a new tween starts on this
			// transform.
			if (tweenTrsIndex != trsIndex && tween != null) {
				tween.Kill(true);
				tween = null;
			}

			if (tween == null) {
				trs.localScale = Vector3.one;
				tween = trs.DOScale(1.1f, 0.6f).SetLoops(-1, LoopType.Yoyo);
				tweenTrsIndex = trsIndex;
			} else {
				tween.Play();
			}
		}
		else if (tweenTrsIndex == trsIndex && levelId != currLevel) {
			// This transform held the pulse but now shows another level, so its scale is reset and
			// the tween is paused for reuse.
			trs.localScale = Vector3.one;
			tween.Pause();
		}

		// Unlocked levels show their number: id 4 is level 1005 and is labelled 5. The current
		// level gets the curr sprite and the others get finish. Locked levels hide the label.
		if (levelId <= passLevel) {
			if (levelId == currLevel) {
				img.sprite = currImg.sprite;
			} else {
				img.sprite = finishImg.sprite;
			}
			nameTex.gameObject.SetActive(true);
			nameTex.GetComponent<Text>().text = (id + 1).ToString();
		}
		else {
			nameTex.gameObject.SetActive(false);
			img.sprite = lockImg.sprite;
		}

		trs.name = levelId.ToString();
	}

}
