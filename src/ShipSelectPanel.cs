/*
 * Runs a ship and bullet selection screen with two pages, a skin page and a bullet page. ShowUI
 * loads the saved ship and bullet, builds the list items from ConfigData and refreshes the info
 * panel. Item clicks go through OnShipItemSelected or OnBulletItemSelected into RefreshShipInfo or
 * RefreshBulletInfo, which set the labels, the buy button and the new flag from the unlock type
 * and the saved state. NeedShowPlayer and NeedBulletShow hold the last ship and bullet the player
 * may use, and CloseUI commits them. Update counts down a free-use timer one second at a time.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//角色选择界面
public class ShipSelectPanel : MonoBehaviour
{
    public ShipPreviewView PlayerItem;//角色显示

    public TextLabel DiamondLabel; //钻石数
    public List<ShipData> ShipDataList = new List<ShipData>();//飞船数据
    /// <summary>
    /// Must hold at least one item set in the inspector, because element 0 is cloned whenever the
    /// config has more ships than there are items.
    /// </summary>
    public	List<ShipSelectItem>	CharacterList=new List<ShipSelectItem>();

    [HideInInspector] public int CurSelect;  //当前选择
    /// <summary>
    /// Updated only when the shown ship is owned, in free use or just bought, so browsing a locked
    /// ship never changes what CloseUI equips.
    /// </summary>
    private int NeedShowPlayer;          //需要显示的飞船
    [HideInInspector] public ShipData CurShipData = null; //当前选择

    /// <summary>
    /// Starts at one second; Update subtracts frame time from it and ticks FreeUseRemainTime down
    /// by one each time it reaches zero.
    /// </summary>
    private float temptime = 1f;      //倒数和实际时间的误差
    public ShipScrollView ParentScrollView;
    public ItemGrid ParentGrid;

    //ui相关
    public TextLabel NameLabel;
    public TextLabel decLabel;
    public SpriteWidget CoinFlag;
    public TextLabel CoinLabel;

    public TextLabel StartLabel;

    public TextLabel SkinSelectLabel;
    public TextLabel FreeUseLabel;
    public SpriteWidget NewFlag;
    public GameObject BuyBtn;

    private bool IsShowFreeUseTime = false;
    /// <summary>
    /// Remaining free-use time in seconds, set by RefreshShipInfo and decremented by Update.
    /// </summary>
    private long FreeUseRemainTime = 0L;
    private string TargetShowId;

	private void InitShipList ()
	{
		this.ShipDataList = ConfigData.GetShipDataList ();
		// Example: 5 configured ships and 3 items clone 2 new items named Player03 and Player04,
		// because the name uses Count before the Add.
		int missingCount = this.ShipDataList.Count - this.CharacterList.Count;
		if (missingCount > 0) {
			for (int i = 0; i < missingCount; i++) {
				GameObject item = UnityEngine.Object.Instantiate (this.CharacterList [0].gameObject) as GameObject;
				item.name = string.Format ("Player{0:D2}", this.CharacterList.Count);
				// The clone is parented to the grid and its transform is reset so that
				// ParentGrid.Reposition can lay it out like the template.
				item.transform.parent = this.ParentGrid.transform;
				item.transform.localPosition = Vector3.zero;
				item.transform.localEulerAngles = Vector3.zero;
				item.transform.localScale = Vector3.one;
				this.CharacterList.Add (item.GetComponent<ShipSelectItem> ());
			}
		}
		// Items beyond the config count are hidden rather than destroyed, so they can be reused
		// later.
		for (int j = 0; j < this.CharacterList.Count; j++) {
			if (j < this.ShipDataList.Count) {
                ObjectUtil2.SetActive(CharacterList[j].gameObject, true);
                CharacterList[j].UpdateInfo(ShipDataList[j], new ShipSelectItem.ShipSelectCallback (this.OnShipItemSelected));
			} else {
                ObjectUtil2.SetActive(CharacterList[j].gameObject, false);
			}
		}
		// The scroll view is reset before the grid is repositioned, so the list opens at its
		// start.
		this.ParentScrollView.ResetPosition ();
		this.ParentGrid.Reposition ();
	}

	/// <summary>
	/// Does nothing for unlock type -1. For an owned ship it clears the new flag and ends a
	/// finished free use held by another ship. For an unowned coin ship that is not in free use, it
	/// buys the ship if the coins cover the price.
	/// </summary>
	public void OnClickSelect ()
	{
		bool flag = this.CurShipData.m_UnlockType == -1;
		if (!flag) {
			int shipState = SaveData.GetShipState (this.CurShipData.ID);
			int freeUsePlayer = SaveData.GetFreeUsePlayer ();
			bool flag2 = shipState >= 1;
			if (flag2) {
                this.NewFlag.enabled = false;
				bool flag3 = freeUsePlayer != -1 && this.CurSelect != freeUsePlayer && SaveData.IsFinishFreeUse ();
				if (flag3) {
					SaveData.SetFreeUsePlayer (-1);
				}
			} else {
				// A ship in free use is never bought here, even when it is affordable.
				bool flag4 = SaveData.GetFreeUsePlayer () == int.Parse (this.CurShipData.ID);
				if (!flag4) {
					bool flag5 = this.CurShipData.m_UnlockType == 1;
					if (flag5) {
						bool flag6 = SaveData.GetCurCoin () >= this.CurShipData.m_UnlockNum;
						if (flag6) {
                            ObjectUtil2.SetActive(CoinFlag.gameObject, false);
							this.decLabel.text = string.Empty;
							this.FreeUseLabel.text = string.Empty;
                            ObjectUtil2.SetActive(BuyBtn.gameObject, false);

                            this.SkinSelectLabel.enabled = true;
							this.SkinSelectLabel.text = "SELECTED";

                            // SetCoin is passed the negated price, and the diamond label is then
                            // reread from SaveData, not computed locally.
                            SaveData.SetCoin (-CurShipData.m_UnlockNum);
							SaveData.SetShipState (this.CurShipData.ID, true);
							this.DiamondLabel.text = SaveData.GetCurCoin ().ToString ();
							this.NewFlag.enabled = false;
                            RefreshShipItems (CurSelect);
							// Setting this after the purchase makes CloseUI equip the newly bought
							// ship.
							NeedShowPlayer=CurSelect;
						}
					}
				}
			}
		}
	}

	private void Update ()
	{
		bool isShowFreeUseTime = this.IsShowFreeUseTime;
		if (isShowFreeUseTime) {

			this.temptime -= Time.deltaTime;
			bool flag = this.temptime <= 0f;
			if (flag) {
				// One second is added back instead of resetting to 1, so overshoot carries over:
				// -0.02 becomes 0.98.
				this.temptime += 1f;
				this.FreeUseRemainTime--;
				this.UpdateFreeUseLabel ();
			}
		}
	}

	/// <summary>
	/// Splits the whole seconds into hours and minutes. Example: 5000 s gives 5000/3600 = 1 hour
	/// and (5000-3600)/60 = 23 minutes, shown as "01:23". At zero or below it stops the countdown
	/// and clears the label.
	/// </summary>
	private void UpdateFreeUseLabel ()
	{
		bool flag = this.FreeUseRemainTime > 0L;
		if (flag) {
			this.IsShowFreeUseTime = true;
			int num = (int)this.FreeUseRemainTime / 3600;
			int num2 = ((int)this.FreeUseRemainTime - 3600 * num) / 60;
			this.FreeUseLabel.text = string.Format ("FREE TO PLAY IN {0:D2}:{1:D2}", num, num2);
		} else {
			this.IsShowFreeUseTime = false;
			this.FreeUseLabel.text = string.Empty;
		}
	}

	/// <summary>
	/// Uses the same clone-and-hide scheme as InitShipList, with BulletList[0] as the template; it
	/// repositions the grid but does not reset a scroll view.
	/// </summary>
	public void InitBullet ()
	{
		this.BulletDataList = ConfigData.GetBulletDataList ();
		int missingCount = this.BulletDataList.Count - this.BulletList.Count;
		if (missingCount > 0) {
			for (int i = 0; i < missingCount; i++) {
				GameObject item = UnityEngine.Object.Instantiate (this.BulletList [0].gameObject) as GameObject;
				item.name = string.Format ("bullet{0:D2}", this.BulletList.Count);
				item.transform.parent = this.BulletParentGrid.transform;
				item.transform.localPosition = Vector3.zero;
				item.transform.localEulerAngles = Vector3.zero;
				item.transform.localScale = Vector3.one;
				this.BulletList.Add (item.GetComponent<BulletSlotView> ());
			}
		}
		for (int j = 0; j < this.BulletList.Count; j++) {
			if (j < this.BulletDataList.Count) {
                ObjectUtil2.SetActive(BulletList[j].gameObject, true);
                BulletList[j].UpdateInfo(BulletDataList[j], new BulletSlotView.BulletSelectHandler (this.OnBulletItemSelected));
			} else {
                ObjectUtil2.SetActive(BulletList[j].gameObject, false);
			}
		}
		this.BulletParentGrid.Reposition ();
	}

	private void UpdateScrollBar ()
	{
		// Ship IDs are offset by 1000, as in RefreshShipInfo. IDs up to 1008 keep the scrollbar at
		// its start, so 1008 gives 0 and 1009 gives 1.
		if (this.CurSelect - 1000 <= 8) {
			this.scrollbar.value = 0f;
		} else {
			this.scrollbar.value = 1f;
		}
	}

	/// <summary>
	/// show is true while the bullet page is open, and then only the skin tab's tip is lit. On the
	/// skin page the bullet tip is lit only when QualityManager.IsQualityEnabled, the same gate
	/// that OnClickBulletPage uses.
	/// </summary>
	private void RefreshPageTips (bool show)
	{
		if (show) {
			this.SkinPageTips.enabled = Singleton<GameManager>.Instance.IsHaveNewSkin ();
			this.BulletPageTips.enabled = false;
		} else {
			if (QualityManager.IsQualityEnabled) {
				this.SkinPageTips.enabled = false;
				this.BulletPageTips.enabled = Singleton<GameManager>.Instance.IsHaveNewBullet ();
			} else {
				this.SkinPageTips.enabled = false;
				this.BulletPageTips.enabled = false;
			}
		}
	}

	private void OnShipItemSelected (string shipId)
	{
		// Clicking the ship already selected does no refresh. Any ID that is not numeric makes
		// int.Parse throw.
		if (this.CurSelect != int.Parse (shipId)) {
			this.CurSelect = int.Parse (shipId);
			this.CurShipData = ConfigData.GetShipDataById (shipId);
			this.RefreshShipInfo ();
		}
	}

	/// <summary>
	/// Passes the ID to every item as a string; the default of -1 becomes "-1".
	/// </summary>
	private void RefreshShipItems (int selectShip = -1)
	{
		for (int i = 0; i < CharacterList.Count; i++) {
            CharacterList[i].UpdateInfo(selectShip.ToString());
            CharacterList[i].UpdateTipsFlag();
		}
        PlayerItem.UpdateInfo(selectShip, null);
        RefreshPageTips(false);
    }

    private void RefreshBulletItems(int selectBullet = -1)
    {
        for (int i = 0; i < BulletList.Count; i++)
        {
            BulletList[i].UpdateInfo(selectBullet.ToString());
            BulletList[i].UpdateTipsFlag();
        }
        RefreshPageTips(true);
    }

	private void ShowTargetShip ()
	{
		// A target ID passed to ShowUI overrides the saved current ship loaded just before.
		if (!string.IsNullOrEmpty (this.TargetShowId)) {
			this.CurSelect = int.Parse (this.TargetShowId);
            CurShipData = ConfigData.GetShipDataById (TargetShowId);;
		}
		this.RefreshShipInfo ();
		this.UpdateScrollBar ();
	}

	private void OnBulletItemSelected (string id)
	{
		if (this.CurBulletSelect != int.Parse (id)) {
			this.CurBulletSelect = int.Parse (id);
			this.CurBulletData = ConfigData.GetBulletDataById (id);
			this.RefreshBulletInfo ();
		}
	}

	//逻辑
    private void OnCloseTransitionFinished()
    {
        // Runs only as the callback of the black transition. CloseUI commits the choices first,
        // and when the screen was opened for a target ship the menu is switched to show the level
        // before it is shown.
        CloseUI();
        if (PlayerItem != null)
        {
            PlayerItem.DisableFake();
        }

        if (!string.IsNullOrEmpty(TargetShowId))
        {
            Singleton<UIManager>.Instance.uimenu.SetShowLevel(true);
        }

        Singleton<UIManager>.Instance.uimenu.ShowUI();
    }

    public void OnclickCloseBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        // Closing is deferred until the transition finishes, so the panel stays visible underneath
        // it.
        Singleton<UIManager>.Instance.uiblack.PlayBlackTransition(OnCloseTransitionFinished);
    }

    /// <summary>
    /// Follows the ship purchase in OnClickSelect, without the free-use checks: an owned bullet
    /// only clears its new flag, and an unowned coin bullet is bought when affordable.
    /// </summary>
    public void OnClickBulletSelect ()
	{
		bool flag = this.CurBulletData.m_UnlockType == -1;
		if (!flag) {
			int bulletState = SaveData.GetBulletState (this.CurBulletData.ID);
			bool flag2 = bulletState >= 1;
			if (flag2) {
                this.BulletNewFlag.enabled = false;
			} else {
				bool flag4 = this.CurBulletData.m_UnlockType == 1 && SaveData.GetCurCoin () >= this.CurBulletData.m_UnlockNum;
				if (flag4) {
                    ObjectUtil2.SetActive(BulletCoinFlag.gameObject, false);
                    this.BulletdecLabel.text = string.Empty;

                    ObjectUtil2.SetActive(BulletBuyBtn.gameObject, false);

                    this.BulletSelectLabel.enabled = true;
					this.BulletSelectLabel.text = "SELECTED";

                    SaveData.SetCoin (-CurBulletData.m_UnlockNum);
					SaveData.SetBulletState (this.CurBulletData.ID, true);
					this.DiamondLabel.text = SaveData.GetCurCoin ().ToString ();

					this.BulletNewFlag.enabled = false;
					this.RefreshBulletItems (this.CurBulletSelect);

                    // Makes CloseUI save the bought bullet as the current one.
                    NeedBulletShow=CurBulletSelect;
				}
			}
		}
	}

    public void OnClickBulletPage()
    {
        // The bullet page cannot open at all unless QualityManager.IsQualityEnabled.
        if (QualityManager.IsQualityEnabled)
        {
            Singleton<SoundManager>.Instance.PlayButtonSound();

            // Re-selects the last usable ship, so a locked ship being browsed on the skin page is
            // replaced by the equipped one before the page switches.
            OnShipItemSelected (NeedShowPlayer.ToString());

            ObjectUtil2.SetActive(SkinPageObj, false);
            ObjectUtil2.SetActive(BulletPageObj, true);
            
            // InitBullet must run before RefreshBulletInfo so that the items exist for the
            // Onselect loop.
            InitBullet();
            RefreshBulletInfo();
            RefreshPageTips(true);
        }
    }

    public void OnClickSkinPage ()
	{
		Singleton<SoundManager>.Instance.PlayButtonSound ();

        // Re-selects the last usable bullet for the same reason the bullet page re-selects the
        // ship.
        OnBulletItemSelected (NeedBulletShow.ToString());

		ObjectUtil2.SetActive(SkinPageObj, true);
        ObjectUtil2.SetActive(BulletPageObj, false);
	}

	/// <summary>
	/// Clears the price, new flag and description first, then fills them from the unlock type. Any
	/// type of zero or below counts as usable, unlike ships, which treat only -1 specially.
	/// </summary>
	private void RefreshBulletInfo ()
	{
		int bulletState = SaveData.GetBulletState (this.CurBulletData.ID);
        ObjectUtil2.SetActive(BulletCoinFlag.gameObject, false);
        this.BulletNewFlag.enabled = false;
		this.BulletdecLabel.text = string.Empty;
		if (this.CurBulletData.m_UnlockType <= 0) {
            ObjectUtil2.SetActive(BulletBuyBtn.gameObject, false);
            this.BulletSelectLabel.enabled = true;
			this.BulletSelectLabel.text = "SELECTED";
			NeedBulletShow=CurBulletSelect;
		} else {
			this.BulletdecLabel.text = string.Empty;
			if (bulletState >= 1) {
                ObjectUtil2.SetActive(BulletBuyBtn.gameObject, false);
                this.BulletSelectLabel.enabled = true;
				this.BulletSelectLabel.text = "SELECTED";
				NeedBulletShow=CurBulletSelect;
			} else {
				if (!string.IsNullOrEmpty (this.CurBulletData.m_UnlockText)) {
					// m_UnlockText is a format string whose {0} takes the unlock price.
					this.BulletdecLabel.text = string.Format (this.CurBulletData.m_UnlockText, this.CurBulletData.m_UnlockNum);
				}
				if (this.CurBulletData.m_UnlockType == 1) {
                    ObjectUtil2.SetActive(BulletBuyBtn.gameObject, true);
                    this.BulletSelectLabel.enabled = false;
                    this.BulletStartLabel.enabled = false;
					this.BulletCoinLabel.text = this.CurBulletData.m_UnlockNum.ToString ();
					ObjectUtil2.SetActive(BulletCoinFlag.gameObject, true);
				}
				else {
                    ObjectUtil2.SetActive(BulletBuyBtn.gameObject, true);
                    this.BulletSelectLabel.enabled = false;
                    this.BulletStartLabel.enabled = true;
					this.BulletStartLabel.text = "LOCKED";
				}
			}
			// The new flag marks a coin bullet that is not yet owned but is affordable.
			if (this.CurBulletData.m_UnlockType == 1 && SaveData.GetCurCoin () >= this.CurBulletData.m_UnlockNum && bulletState < 1) {
                this.BulletNewFlag.enabled = true;
			}
		}
		// Runs on every refresh, including for locked bullets, so the preview follows whatever
		// bullet is being browsed.
		Singleton<BallFireController>.Instance.ChangeBulletBall (this.CurBulletSelect-1);
		for (int i = 0; i < this.BulletList.Count; i++) {
			this.BulletList [i].Onselect (this.CurBulletData.ID);
            BulletList[i].UpdateTipsFlag();
		}
	}

	/// <summary>
	/// Builds the ship info panel from the unlock type (-1, 1 for coins, other values for
	/// milestones), the saved ship state and the free-use ship. It then updates the preview, the
	/// click state and the list highlight.
	/// </summary>
	private void RefreshShipInfo ()
	{
		// The countdown is stopped on every refresh and restarts only through UpdateFreeUseLabel
		// in the free-use branch.
		IsShowFreeUseTime = false;
		int shipState = SaveData.GetShipState (this.CurShipData.ID);
        ObjectUtil2.SetActive(CoinFlag.gameObject, false);
        this.NewFlag.enabled = false;
		// For type -1 the name label shows m_UnlockText and there is no buy button. This branch
		// leaves NeedShowPlayer unchanged.
		if (this.CurShipData.m_UnlockType == -1) {
			this.decLabel.text = string.Empty;
			this.FreeUseLabel.text = string.Empty;
			this.NameLabel.text = this.CurShipData.m_UnlockText;
            ObjectUtil2.SetActive(BuyBtn.gameObject, false);
        } else {
			this.decLabel.text = string.Empty;
			this.NameLabel.text = string.Format("{0}", this.CurShipData.m_Name);
			if (shipState >= 1) {
				this.FreeUseLabel.text = string.Empty;
                ObjectUtil2.SetActive(BuyBtn.gameObject, false);
                this.SkinSelectLabel.enabled = true;
				this.SkinSelectLabel.text = "SELECTED";
				NeedShowPlayer=CurSelect;
			} else {

				bool flag3 = SaveData.GetFreeUsePlayer () == int.Parse (this.CurShipData.ID);
				if (flag3) {
					// DateTime ticks are 100 ns, so dividing by 10,000,000 gives elapsed seconds,
					// which are subtracted from a 86400-second day. Example: a free use started
					// 3600 s ago leaves 82800 s, shown as "23:00".
					this.FreeUseRemainTime = 86400L - (DateTime.Now.Ticks - SaveData.GetFreeUseStartTime()) / 10000000L;
					this.UpdateFreeUseLabel ();
				    if (!string.IsNullOrEmpty(CurShipData.m_UnlockText))
				    {
				        this.decLabel.text = string.Format(this.CurShipData.m_UnlockText, this.CurShipData.m_UnlockNum);
				    }
				    ObjectUtil2.SetActive(BuyBtn.gameObject, false);
					this.SkinSelectLabel.enabled = true;
					this.SkinSelectLabel.text = "SELECTED";
					NeedShowPlayer=CurSelect;
				} else {
                    ObjectUtil2.SetActive(BuyBtn.gameObject, true);
                    this.SkinSelectLabel.enabled = false;
					int unlockProgress = 0;
					this.FreeUseLabel.text = string.Empty;
					if (CurShipData.m_UnlockType == 1) {
                        this.StartLabel.enabled = false;
						this.CoinLabel.text = this.CurShipData.m_UnlockNum.ToString ();
                        ObjectUtil2.SetActive(CoinFlag.gameObject, true);
					} else {
                        this.StartLabel.enabled = true;
						this.StartLabel.text = "LOCKED";
						// For milestone unlocks, unlockProgress is the player's current progress, which
						// fills the {0} slot in m_UnlockText. Any unlock type other than 2–5 shows 0.
						if (this.CurShipData.m_UnlockType == 2) {
							// The best score is stored as a string and is parsed here; text that
							// is not numeric throws.
							unlockProgress = int.Parse (SaveData.GetBestScore ());
						} else if (this.CurShipData.m_UnlockType == 3) {
							unlockProgress = SaveData.GetBurstTimes ();
						} else if (this.CurShipData.m_UnlockType == 4) {
							unlockProgress = SaveData.GetreviveTimes ();
						} else if(this.CurShipData.m_UnlockType == 5) {
							unlockProgress = SaveData.GetCurLevel ();
						}
					}
					if (!string.IsNullOrEmpty (this.CurShipData.m_UnlockText)) {
						this.decLabel.text = string.Format (this.CurShipData.m_UnlockText, unlockProgress);
					}
				}
			}
			// The new flag marks a coin ship that is affordable, not owned and not in free use.
			bool flag4 = this.CurShipData.m_UnlockType == 1 && SaveData.GetCurCoin () >= this.CurShipData.m_UnlockNum && SaveData.GetFreeUsePlayer () != int.Parse (this.CurShipData.ID) && shipState < 1;
			if (flag4) {
                this.NewFlag.enabled = true;
			}
		}
		// The ID minus 1000 serves as the ship index, and NeedBulletShow is passed so the preview
		// shows the committed bullet.
		this.PlayerItem.SetPlayerView (int.Parse (this.CurShipData.ID) - 1000, this.CurShipData, false,NeedBulletShow);
		// The click state is saved only for owned ships whose state is exactly 1 and which were
		// not bought with coins.
		if (shipState == 1 && this.CurShipData.m_UnlockType != 1) {
			SaveData.SetShipClickState (this.CurShipData.ID);
		}
		for (int i = 0; i < this.CharacterList.Count; i++) {
			this.CharacterList [i].Onselect (this.CurShipData.ID);
			this.CharacterList [i].UpdateTipsFlag ();
		}
		this.PlayerItem.OnSelectCha (this.CurShipData.m_Model);
	}

	//显示
	public void ShowUI (string showPlayerId = null)
	{
	    // Order matters here. The saved selections must be loaded and InitShipList must build the
	    // items before ShowTargetShip refreshes the info and highlight. Both Need fields start at
	    // the saved values, so closing without a change keeps the current ship and bullet.
	    UIManager.CurrentUIType = UIManager.UIType.CharacterUI;
		
		this.TargetShowId = showPlayerId;
        ObjectUtil2.SetActive(base.gameObject, true);
        ObjectUtil2.SetActive(SkinPageObj, true);
        ObjectUtil2.SetActive(BulletPageObj, false);
	    RefreshPageTips(false);

        IsShowFreeUseTime = false;
		
		DiamondLabel.text = SaveData.GetCurCoin().ToString();
        this.CurSelect = SaveData.GetCurPlayer();
        this.CurShipData = ConfigData.GetShipDataById(this.CurSelect.ToString());
        this.CurBulletSelect = SaveData.GetCurBullet();
        this.CurBulletData = ConfigData.GetBulletDataById(this.CurBulletSelect.ToString());

        NeedShowPlayer=CurSelect;
        NeedBulletShow=CurBulletSelect;

        this.InitShipList();

        ObjectUtil2.SetActive(CoinFlag.gameObject, false);
        ObjectUtil2.SetActive(StartLabel.gameObject, true);
		this.decLabel.text = string.Empty;

		//判断是否要移动滚动条
		ShowTargetShip ();
	}

	/// <summary>
	/// Commits NeedShowPlayer to the PlayerController and NeedBulletShow to SaveData, so a locked
	/// item that was only browsed is never applied.
	/// </summary>
	public void CloseUI ()
	{
		Singleton<BallFireController>.Instance.StopAutoShowBullet ();
		Singleton<PlayerController>.Instance.ChangePlayer (NeedShowPlayer);
		SaveData.SetCurBullet (NeedBulletShow);
        ObjectUtil2.SetActive(base.gameObject, false);
	}

	//按钮
	public GameObject SkinPageObj;
    public GameObject BulletPageObj;

    public ShipScrollView scrollView;
    public ScrollBar scrollbar;

    //------------------bullet
    public int CurBulletSelect;  //当前选择
    /// <summary>
    /// Updated only when the shown bullet is usable or has just been bought; CloseUI saves it.
    /// </summary>
    private int NeedBulletShow;          //需要显示的子弹
    public BulletData CurBulletData = null; //当前选择
    public	List<BulletData>	BulletDataList=new List<BulletData>();//子弹数据
    public	List<BulletSlotView>	BulletList=new List<BulletSlotView>();


    public ItemGrid BulletParentGrid;
    public TextLabel BulletdecLabel;
    public SpriteWidget BulletCoinFlag;
    public TextLabel BulletCoinLabel;
    public GameObject BulletBuyBtn;
    public TextLabel BulletSelectLabel;
    public TextLabel BulletStartLabel;
    public SpriteWidget BulletNewFlag;
    public SpriteWidget BulletPageTips;
	public SpriteWidget SkinPageTips;
}
