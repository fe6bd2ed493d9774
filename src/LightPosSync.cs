using UnityEngine;

public class LightPosSync:MonoBehaviour
{
	Transform TankTra;
	
	void Start ()
	{
	}
	
	void Update()
	{
		// Passes this object's forward direction; w = 0 marks it as a direction, not a position.
		Vector3 binormal = transform.forward;			
		Vector4 lightPos = new Vector4(binormal.x, binormal.y, binormal.z, 0);
		Shader.SetGlobalVector("_LightPos", lightPos);
	}
}
