/*
 * Drives a loading bar while scene 1 loads asynchronously. The coroutine moves progress up to a
 * random midpoint at 60 per second, then starts the load. Once the platform flag is set, Update
 * moves progress on toward a random top at 20 per second.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class LoadingScreen : MonoBehaviour
{
	AsyncOperation async;
	float progress=0.0f;
	int toprogress;
	public ProgressSlider slider;
	int RandomMid;
	int RandomTop;

	void Awake()
	{
		if (!QualityManager.IsQualityEnabled)
		{
			QualitySettings.antiAliasing = 0;
		}
		ConfigData.InitData();
	}

	private IEnumerator LoadScene()
	{
		progress = 0f;
		while (progress < RandomMid)
		{
			yield return 0;
			progress += Time.deltaTime * 60;
		}
		async = Application.LoadLevelAsync(1);
		yield return async;
	}


	void Start()
	{
		Platform.ClearNotification();
		progress = 0f;
		// Integer Random.Range excludes its maximum, so the midpoint is 50–59 and the top is
		// 80–89.
		RandomMid = Random.Range(50, 60);
		RandomTop = Random.Range(80, 90);
		StartCoroutine(LoadScene());
	}

	void Update()
	{
		if (Platform.IsHaveshowFakeLoadingover)
		{
			if (progress < RandomTop && progress >= RandomMid)
			{
				progress += Time.deltaTime * 20f;
			}
			// Progress runs on a 0–100 scale, so it is divided for the slider's 0–1 value.
			slider.value = progress / 100.0f;
			LoadingPanel.curprogress = progress;
		}
	}
}
