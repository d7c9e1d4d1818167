/*
 * Shows a loading bar that animates for 3.2 seconds and runs a callback once initialisation is
 * done. Create supplies the callback. OnFinish can be reached from the ABTest_Init message or from
 * the per-frame check in ProgressHandle, and isFinish ensures the callback runs once.
 */
using MiniFramework;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using DG.Tweening;

public class LoadView : BaseView
{
	private Image progressImg;
	private UnityEngine.Events.UnityAction callBack;
	private RectTransform women;
	private float width;

	private bool isFinish = false;

	public static void Create(UnityEngine.Events.UnityAction call)
	{
		UIManager.OpenWindow<LoadView>((v) => {
			v.callBack = call;
		});
	}

	private void Awake()
	{
		isEscrowOn = false;

		MsgHandle.Instance.Add(Define.Msg.ABTest_Init, OnFinish);

		progressImg = transform.Find("Progress").GetComponent<Image>();
		width = progressImg.preferredWidth;
		// The bar width is scaled by the screen's aspect ratio against the same reference ratio
		// LevelView uses, keeping the marker's travel in step with the drawn bar.
		width *= Screen.width * 1f / Screen.height / 0.55979455f;
		women = transform.Find("Progress/Women").GetComponent<RectTransform>();

		StartCoroutine(ProgressHandle());
	}

	private IEnumerator ProgressHandle()
	{
		float time = 3.2f;
		while (time > 0) {
			time -= Time.deltaTime;
			yield return null;
			// The fill is 1 at time 0. Image clamps values below 0, so the bar stays empty for the
			// first 0.2 s. The marker then moves from -width/2 to +width/2 as the fill runs from 0
			// to 1.
			progressImg.fillAmount = 1f - time / 3f;
			women.anchoredPosition = Vector3.right * width * (progressImg.fillAmount - 0.5f);

			// Polled every frame until the timer runs out. After that, only the ABTest_Init
			// message can finish the load.
			if (RenveVanHelper.inited && GdprInit.GDPRChecked)
				OnFinish();
		}
	}

	protected override void OnDestroy()
	{
		MsgHandle.Instance.Remove(Define.Msg.ABTest_Init, OnFinish);
	}

	private void OnFinish()
	{
		// Both the message and the poll can arrive, and the poll repeats each frame, so this flag
		// limits the callback to one run.
		if (isFinish)
			return;

		isFinish = true;

		if (callBack != null)
			callBack();
	}

	private void Destr()
	{
		Object.DestroyObject(gameObject);
	}
}
