/*
 * Fills a loading bar from its stored progress to full, then hides the panel and starts the
 * camera.
 */
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
	public ProgressSlider slider;

	/// <summary>
	/// Static, so the value survives between panels; nothing shown resets it, and ShowUI shows
	/// whatever value is left.
	/// </summary>
	public static float curprogress;

	private void Update()
	{
		// Progress is in percent at 60 per second, so 0 to 100 takes about 1.67 seconds; the
		// slider gets 0 to 1.
		curprogress += Time.deltaTime * 60f;
		if (curprogress >= 100f)
		{
			curprogress = 100f;
		}
		slider.Value = curprogress / 100f;
		if (curprogress >= 100f)
		{
			// Deactivating the object stops Update, so the camera is started once per fill.
			CloseUI();
		}
	}

	public void HideAndStartCamera()
	{
		ObjectUtil2.SetActive(base.gameObject, false);
		Singleton<CameraManager>.Instance.CameraStart();
	}

	public void ShowUI()
	{
		UIManager.CurrentUIType = UIManager.UIType.LoadingUI;
		ObjectUtil2.SetActive(base.gameObject, true);
		slider.Value = curprogress / 100f;
	}

	public void CloseUI()
	{
		ObjectUtil2.SetActive(base.gameObject, false);
		Singleton<CameraManager>.Instance.CameraStart();
	}

	public void ShowAndStartCamera()
	{
		ObjectUtil2.SetActive(base.gameObject, true);
		Singleton<CameraManager>.Instance.CameraStart();
	}

	public void HideLoading()
	{
		ObjectUtil2.SetActive(base.gameObject, false);
		Singleton<CameraManager>.Instance.CameraStart();
	}
}
