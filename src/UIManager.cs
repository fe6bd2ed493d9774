/*
 * Holds references to every UI panel and routes the Escape key by the static CurrentUIType, which
 * the panels set as they open and close. Escape is acted on only while IsBackListnerEnable is
 * true. It is sent to the close or back handler of the panel that matches the current state. The
 * loading panel is shown when the manager awakes.
 */
using UnityEngine;

public class UIManager : Singleton<UIManager>
{
	public enum UIType
	{
		MainUI,
		CharacterUI,
		SettingUI,
		RateUI,
		GameUI,
		FailureUI,
		ResultUI,
		CreditUI,
		ExitUI,
		LoadingUI,
		BounsUI
	}

	public MainMenuUI uimenu;

	public ResultPanel uiresult;

	public GameOverUI uicontinue;

	public BlackTransitionController uiblack;

	public GameHud hudui;

	public ShipSelectPanel uicharacter;

	public SettingPanel uisetting;

	public TipsPanel uitips;

	public CreditPanel uicredit;

	public ExitPanel uiexit;

	public RateDialog uirate;

	public LoadingPanel uiloading;

	/// <summary>
	/// CreditPanel turns this off while the credits are showing and turns it back on when it
	/// returns to the exit dialog.
	/// </summary>
	public bool IsBackListnerEnable = true;

	/// <summary>
	/// Static and shared: each panel writes it directly, and HandleBackKey reads it on every frame.
	/// </summary>
	public static UIType CurrentUIType = UIType.MainUI;

	protected override void OnInstanceReset()
	{
		base.Awake();
		// Each setup hook shows the loading panel, which then fills and starts the camera itself.
		uiloading.ShowUI();
	}

	protected override void OnInstanceInit()
	{
		base.Awake();
		uiloading.ShowUI();
	}

	protected override void Awake()
	{
		base.Awake();
		uiloading.ShowUI();
	}

	private void Update()
	{
		HandleBackKey();
	}

	private void HandleBackKey()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && IsBackListnerEnable)
		{
			// GameUI, CreditUI and LoadingUI have no case, so Escape does nothing in those states.
			switch (CurrentUIType)
			{
			case UIType.MainUI:
				// From the main menu, Escape opens the exit dialog; pressing it again there calls
				// the cancel branch below.
				uiexit.ShowUI();
				break;
			case UIType.CharacterUI:
				uicharacter.OnclickCloseBtn();
				break;
			case UIType.FailureUI:
				uicontinue.OnClickBackBtn();
				break;
			case UIType.ResultUI:
				uiresult.OnclickBackBtn();
				break;
			case UIType.SettingUI:
				uisetting.OnClickCloseBtn();
				break;
			case UIType.ExitUI:
				uiexit.OnClickCancle();
				break;
			case UIType.RateUI:
				uirate.OnClickBack();
				break;
			case UIType.BounsUI:
				uimenu.OnClickPopCloseBtn();
				break;
			}
		}
	}
}
