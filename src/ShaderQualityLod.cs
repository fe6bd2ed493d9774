/*
 * Each frame, caps global shader LOD at (quality level + 1) × 100, so level 2 gives 300.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Examples/Shader Quality")]
[ExecuteInEditMode]
public class ShaderQualityLod : MonoBehaviour
{
	int mCurrent = 600;

	void Update ()
	{
		int shaderRenderQuality = (UnityEngine.QualitySettings.GetQualityLevel() + 1) * 100;

		// The global LOD is written only when the computed value changes.
		if (mCurrent != shaderRenderQuality)
		{
			mCurrent = shaderRenderQuality;
			UnityEngine.Shader.globalMaximumLOD = mCurrent;
		}
	}
}
