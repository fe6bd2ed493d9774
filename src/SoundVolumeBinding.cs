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
		mSlider.value = ObjectUtil2.soundVolume;
		EventDelegate.Add(mSlider.onChange, OnValueChange);
	}

	void OnValueChange()
	{
		ObjectUtil2.soundVolume = ProgressSource.current.value;
	}
}
