using UnityEngine;

/// <summary>
/// Keeps the attached slider and the sound volume in sync.
/// </summary>

[RequireComponent(typeof(ProgressSlider))]
[AddComponentMenu("NGUI/Interaction/Sound Volume")]
public class SoundVolumeBinding : MonoBehaviour
{
	ProgressSlider mSlider;

	void Awake()
	{
		mSlider = GetComponent<ProgressSlider>();
		// Seeded before OnValueChange is registered, so this first assignment never reaches
		// OnValueChange.
		mSlider.LHBEIECOKDI = ObjectUtil2.CJGKHMAPBNP;
		EventDelegate.Add(mSlider.onChange, OnValueChange);
	}

	void OnValueChange()
	{
		ObjectUtil2.CJGKHMAPBNP = ProgressSource.current.LHBEIECOKDI;
	}
}
