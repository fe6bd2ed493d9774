/*
 * Each frame, publishes this object's forward direction as the global shader vector _LightPos,
 * with w 0.
 */
using UnityEngine;

public class LightPosSync:MonoBehaviour
{
	Transform TankTra;
	
	void Start ()
	{
	}
	
	void Update()
	{
		Vector3 forward = transform.forward;			
		Vector4 lightPos = new Vector4(forward.x, forward.y, forward.z, 0);
		Shader.SetGlobalVector("_LightPos", lightPos);
	}
}
