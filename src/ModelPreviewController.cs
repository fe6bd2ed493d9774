/*
 * Renders the objects under this root into a 720x512 render texture through a camera limited to
 * layer 15.
 */
using UnityEngine;

public class ModelPreviewController : MonoBehaviour
{

    public Transform MeshRoot;
    public Camera objCam;

    public RenderTexture ModelPic;

    int layer = 15;


    public void EnableFakeObjRoot()
    {

        // 1 << 15 is 32768, so the camera sees layer 15 only; only this root object is moved to
        // that layer.
        objCam.cullingMask = 1 << layer;
        gameObject.layer = layer;
        ObjectUtil.SetActiveRecursive(gameObject, true);
    }

    public void CreateModelPic()
    {
        objCam.targetTexture = null;
        if (ModelPic == null)
        {
            ModelPic = new RenderTexture(720, 512, 16, RenderTextureFormat.ARGB32);
            ModelPic.isPowerOfTwo = false;
            ModelPic.useMipMap = false;
        }
        objCam.targetTexture = ModelPic;
        objCam.ResetAspect();
    }

    public void DisableFakeObjRoot()
    {
        ObjectUtil.SetActiveRecursive(gameObject, false);
        if (ModelPic.IsCreated())
        {
            // Frees the GPU storage but keeps the object, so CreateModelPic reuses it.
            ModelPic.Release();
        }
    }
}
