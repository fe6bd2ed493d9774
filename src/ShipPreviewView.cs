/*
 * Shows one ship in a preview slot, either as a static texture or as a live model rendered
 * off-screen into a texture. SetPlayerView picks the path from the ship data, builds or reuses the
 * render root and model, and then refreshes the lock display. A ship is shown locked when its
 * saved state is 0 and it is not the free-use player. The selection methods arm a timer that
 * Update uses to flip the model's UI animation on and off. The clear methods release the model and
 * blank the texture.
 */
using UnityEngine;

public class ShipPreviewView : MonoBehaviour
{
    public BlackOverlayHolder ModelPic;
    public TankFireController CurPlayer;
    public ModelPreviewController curFakeObjRoot;
    public SpriteWidget LockSp;
    public ScaleTween UnlockAnima;

    /// <summary>
    /// The model name of the shown ship, compared against names passed to the selection methods and
    /// against CurPlayer's object name to decide whether the model can be reused.
    /// </summary>
    private string Curplayername;
    public ShipData CurData;

    /// <summary>
    /// While true, Update counts TempShowAnimaTime down and flips AnimaState each time it runs out.
    /// </summary>
    private bool UpdateFlag = false;
    private float TempShowAnimaTime;
    private bool AnimaState = false;

    /// <summary>
    /// With the defaults, an unlocked ship just gets the normal state; only a matching unlockId
    /// plays the scale tween and the model's unlock animation, which receives onUnlocked. int.Parse
    /// throws if CurData.ID is not numeric.
    /// </summary>
    public void UpdateInfo( int unlockId = -1, SkyManager.SkyCallback onUnlocked = null)
    {
        if (CurPlayer == null)
        {
            return;
        }
        // Locked means not owned in SaveData and not the current free-use ship, so a free-use ship
        // displays as unlocked even with state 0.
        if (SaveData.GetShipState(CurData.ID) == 0 && SaveData.GetFreeUsePlayer() != int.Parse(CurData.ID))
        {
            if (LockSp != null)
            {
                LockSp.enabled = true;
            }
            // A locked ship still gets the normal state; only the lock sprite marks it.
            CurPlayer.SetNormalUnlock();
        }
        else
        {
            if (LockSp != null)
            {
                LockSp.enabled = false;
            }

            if (unlockId != -1 && unlockId == int.Parse(CurData.ID))
            {
                UnlockAnima.PlayFowardFromBeginning();
                // Use Animation Unlock Effect
                CurPlayer.PlayUnlockAnima(onUnlocked);
            }
            else
            {
                //Normal Unlock
                CurPlayer.SetNormalUnlock();
            }

        }
    }


    /// <summary>
    /// Shares its logic with UpdateInfo.
    /// </summary>
    public void RefreshLockState(int unlockId = -1, SkyManager.SkyCallback onUnlocked = null)
    {
        if (CurPlayer == null)
        {
            return;
        }
        if (SaveData.GetShipState(CurData.ID) == 0 && SaveData.GetFreeUsePlayer() != int.Parse(CurData.ID))
        {
            if (LockSp != null)
            {
                LockSp.enabled = true;
            }
            CurPlayer.SetNormalUnlock();
        }
        else
        {
            if (LockSp != null)
            {
                LockSp.enabled = false;
            }

            if (unlockId != -1 && unlockId == int.Parse(CurData.ID))
            {
                UnlockAnima.PlayFowardFromBeginning();
                // Use Animation Unlock Effect
                CurPlayer.PlayUnlockAnima(onUnlocked);
            }
            else
            {
                //Normal Unlock
                CurPlayer.SetNormalUnlock();
            }

        }
    }

    /// <summary>
    /// Leaves curFakeObjRoot allocated but disabled, so a later SetPlayerView can reuse it;
    /// destroying the model also stops the Update toggle, which would otherwise call into a
    /// destroyed object.
    /// </summary>
    public void ClearPreview()
    {
        if (curFakeObjRoot != null)
        {
            curFakeObjRoot.DisableFakeObjRoot();
        }

        if (CurPlayer != null)
        {
            Destroy(CurPlayer.gameObject);
            UpdateFlag = false;
        }

        ModelPic.mainTexture = null;
    }

    /// <summary>
    /// An m_UnlockType of -1 selects a flat texture loaded from the path in m_Model; any other
    /// value builds a live model under the shared render root. bulletIndex is 1-based like
    /// SaveData.GetCurBullet(), since both paths subtract one before use.
    /// </summary>
    public void SetPlayerView(int index, ShipData data, bool hideBullet, int bulletIndex = -1)
    {
        CurData = data;
        Curplayername = data.m_Model;
        if (CurData.m_UnlockType == -1)
        {
            if (LockSp != null)
            {
                LockSp.enabled = true;
            }
            if (ModelPic == null)
            {
                ModelPic = this.GetComponent<BlackOverlayHolder>();
            }

            // Resources.Load returns null for a missing path, which leaves the widget without a
            // texture.
            ModelPic.mainTexture = Resources.Load(CurData.m_Model) as Texture;
            ModelPic.MakePixelPerfect();
            ModelPic.transform.localPosition = CurData.GetFakePos();
            ModelPic.enabled = true;
            // No live model exists on this path, so any bullet loop started by an earlier preview
            // is stopped.
            Singleton<BallFireController>.Instance.StopAutoShowBullet();
        }
        else
        {

            // The root is made only once, so hideBullet picks the prefab only on the first call;
            // later calls reuse whichever root exists.
            if (curFakeObjRoot == null)
            {
                if (hideBullet)
                {
                    var gameObj = Instantiate(Resources.Load("Items/FakeObjRoot")) as GameObject;
                    curFakeObjRoot = gameObj.GetComponent<ModelPreviewController>();
                }
                else
                {
                    var gameObj = Instantiate(Resources.Load("Items/FakeObjRootAndBullet")) as GameObject;
                    curFakeObjRoot = gameObj.GetComponent<ModelPreviewController>();
                }

            }

            // Placing the root 100 units below the origin keeps the rendered model away from the
            // rest of the scene while its picture feeds ModelPic.
            curFakeObjRoot.transform.position = Vector3.up * -100;
            curFakeObjRoot.CreateModelPic();
            curFakeObjRoot.EnableFakeObjRoot();

            if (ModelPic == null)
            {
                ModelPic = this.GetComponent<BlackOverlayHolder>();
            }
            ModelPic.SetDimensions(720, 512);
            ModelPic.mainTexture = curFakeObjRoot.ModelPic;
            ModelPic.transform.localPosition = Vector3.zero;
            ModelPic.enabled = true;

            // The model is rebuilt only when the ship changes, because its object name is set to
            // Curplayername on creation; showing the same ship again keeps the existing instance
            // and its bullet effect.
            if (CurPlayer == null || !CurPlayer.name.Equals(Curplayername))
            {
                if (CurPlayer != null)
                {
                    Destroy(CurPlayer.gameObject);
                }
                var prefabFolder = "Prefabs/Players/";
                // Low quality loads models from a separate folder that must contain a prefab with
                // the same name.
                if (!QualityManager.IsQualityEnabled)
                {
                    prefabFolder = "Prefabs/PlayersLow/";
                }

                var go = Instantiate(Resources.Load(prefabFolder + Curplayername)) as GameObject;

                CurPlayer = go.GetComponent<TankFireController>();
                CurPlayer.name = Curplayername;
                CurPlayer.transform.parent = curFakeObjRoot.MeshRoot;

                // The bullet-free and bullet-showing roots use different pose sets from ShipData,
                // and only the bullet-free view hides the extra particles.
                if (hideBullet)
                {
                    CurPlayer.transform.localPosition = CurData.GetFakePos();
                    CurPlayer.transform.localEulerAngles = CurData.GetFakeRot();
                    CurPlayer.HideOtherParticles();
                }
                else
                {
                    CurPlayer.transform.localPosition = CurData.GetFakePos1();
                    CurPlayer.transform.localEulerAngles = CurData.GetFakeRot1();
                }

                CurPlayer.SetFireLineEffect(false);

                ObjectUtil2.SetLayer(CurPlayer.gameObject, 15);
                if (!hideBullet)
                {
                    //在后台调用显示子弹效果. ...... 
                    if (bulletIndex != -1)
                    {
                        Singleton<BallFireController>.Instance.AutoShowBulletEffect(CurPlayer.FirePos, bulletIndex - 1);
                    }
                    else
                    {
                        Singleton<BallFireController>.Instance.AutoShowBulletEffect(CurPlayer.FirePos, SaveData.GetCurBullet() - 1);
                    }

                }
            }
            // Called without an unlockId, so this refresh never plays the unlock animation.
            UpdateInfo();
        }

    }

    void Update ()
    {
        if (UpdateFlag)
        {
            TempShowAnimaTime -= Time.deltaTime;
            // Adding 5 instead of resetting keeps the leftover time: at -0.02 the next flip comes
            // 4.98 seconds later, so the period stays close to 5 seconds.
            if (TempShowAnimaTime <= 0)
            {
                TempShowAnimaTime += 5;
                AnimaState = !AnimaState;
                CurPlayer.ShowUIAnima(AnimaState);
            }
        }
    }

    public void ClearPreviewRoot()
    {
        if (curFakeObjRoot != null)
        {
            curFakeObjRoot.DisableFakeObjRoot();
        }

        if (CurPlayer != null)
        {
            Destroy(CurPlayer.gameObject);
            UpdateFlag = false;
        }

        ModelPic.mainTexture = null;
    }

    /// <summary>
    /// Only the preview whose ship matches playerName shows its animation and starts the toggle
    /// timer; every other preview turns the animation off and stops toggling.
    /// </summary>
    public void ApplySelection(string playerName)
    {
        if (CurPlayer == null) return;
        if (playerName.Equals(Curplayername)) 
        {
            UpdateFlag = true;
            TempShowAnimaTime = 1392;
            AnimaState = true;
            CurPlayer.ShowUIAnima(true);
        }
        else
        {
            UpdateFlag = false;
            AnimaState = false;
            CurPlayer.ShowUIAnima(false);
        }
    }

    /// <summary>
    /// Same lock logic as UpdateInfo and RefreshLockState.
    /// </summary>
    public void RefreshUnlockState(int unlockId = -1, SkyManager.SkyCallback onUnlocked = null)
    {
        if (CurPlayer == null)
        {
            return;
        }
        if (SaveData.GetShipState(CurData.ID) == 0 && SaveData.GetFreeUsePlayer() != int.Parse(CurData.ID))
        {
            if (LockSp != null)
            {
                LockSp.enabled = true;
            }
            CurPlayer.SetNormalUnlock();
        }
        else
        {
            if (LockSp != null)
            {
                LockSp.enabled = false;
            }

            if (unlockId != -1 && unlockId == int.Parse(CurData.ID))
            {
                UnlockAnima.PlayFowardFromBeginning();
                // Use Animation Unlock Effect
                CurPlayer.PlayUnlockAnima(onUnlocked);
            }
            else
            {
                //Normal Unlock
                CurPlayer.SetNormalUnlock();
            }

        }
    }

    public void ApplyChoice(string playerName)
    {
        if (CurPlayer == null)
        {
            return;
        }
        if (playerName.Equals(Curplayername))
        {
            UpdateFlag = true;
            TempShowAnimaTime = 78;
            AnimaState = false;
            CurPlayer.ShowUIAnima(false);
        }
        else
        {
            UpdateFlag = true;
            AnimaState = true;
            CurPlayer.ShowUIAnima(false);
        }
    }

    /// <summary>
    /// A match starts with the animation on and flips it every 5 seconds from then on.
    /// </summary>
    public void OnSelectCha(string playerName)
    {
        if (CurPlayer == null)
        {
            return;
        }
        if (playerName.Equals(Curplayername)) 
        {
            UpdateFlag = true;
            TempShowAnimaTime = 5.0f;
            AnimaState = true;
            CurPlayer.ShowUIAnima(true);
        }
        else
        {
            UpdateFlag = false;
            AnimaState = false;
            CurPlayer.ShowUIAnima(false);
        }
    }

    public void ApplyHighlight(string playerName)
    {
        if (CurPlayer == null) return;
        if (playerName.Equals(Curplayername)) 
        {
            UpdateFlag = true;
            TempShowAnimaTime = 700.0f;
            AnimaState = true;
            CurPlayer.ShowUIAnima(true);
        }
        else
        {
            UpdateFlag = false;
            AnimaState = false;
            CurPlayer.ShowUIAnima(false);
        }
    }

    /// <summary>
    /// Same teardown as ClearPreview.
    /// </summary>
    public void DisableFake()
    {
        if (curFakeObjRoot != null)
        {
            curFakeObjRoot.DisableFakeObjRoot();
        }

        if (CurPlayer != null)
        {
            Destroy(CurPlayer.gameObject);
            UpdateFlag = false;
        }

        ModelPic.mainTexture = null;
    }
}
