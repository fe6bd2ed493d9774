using UnityEngine;

/// <summary>
/// Settings pop over the main menu: music, sound, vibration and notification toggles, and the
/// credits. Each choice is saved by the setter it calls; the scale tween's reverse finish hides the
/// panel.
/// </summary>
public class SettingPanel : MonoBehaviour
{
    public AlphaTween alphaTween;

    public ScaleTween scaleTween;

    public SpriteWidget MusicSp;

    public TextLabel MusicLabel;

    public SpriteWidget SoundSp;

    public TextLabel SoundLabel;

    public SpriteWidget VibrateSp;

    public TextLabel VibrateLabel;

    public SpriteWidget NotificationSp;

    public TextLabel NotificationLabel;

    private bool NotificationOn;

    // Set while the credits opened from here are showing; CreditPanel leaves the back key off and
    // the UI type at CreditUI when it hides, so this panel takes them back.
    private bool IsWaitCredit;

    private void Awake()
    {
        scaleTween.SetOnFinished(OnScaleTweenFinished);
    }

    private void Update()
    {
        if (IsWaitCredit && !Singleton<UIManager>.Instance.uicredit.gameObject.activeSelf)
        {
            IsWaitCredit = false;
            Singleton<UIManager>.Instance.IsBackListnerEnable = true;
            UIManager.CurrentUIType = UIManager.UIType.SettingUI;
        }
    }

    private void OnScaleTweenFinished()
    {
        if (scaleTween.Direction == TweenDirection.Reverse)
        {
            CloseUI();
        }
    }

    public void ShowUI()
    {
        UIManager.CurrentUIType = UIManager.UIType.SettingUI;
        ObjectUtil2.SetActive(base.gameObject, true);
        NotificationOn = Platform.IsNotificationOn();
        RefreshToggles();
        alphaTween.PlayForward();
        scaleTween.PlayForward();
    }

    public void CloseUI()
    {
        ObjectUtil2.SetActive(base.gameObject, false);
    }

    public void OnClickCloseBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        alphaTween.PlayReverse();
        scaleTween.PlayReverse();
        UIManager.CurrentUIType = UIManager.UIType.MainUI;
    }

    /// <summary>
    /// SoundManager.SetMusicState saves the choice; off fades the menu track out, on starts it
    /// again.
    /// </summary>
    public void OnClickMusicBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        Singleton<SoundManager>.Instance.SetMusicState(SaveData.GetMusicState() != 1);
        RefreshToggles();
    }

    /// <summary>
    /// The click sound plays after the switch, so only turning sound on is heard.
    /// </summary>
    public void OnClickSoundBtn()
    {
        Singleton<SoundManager>.Instance.SetSoundState(SaveData.GetSoundState() != 1);
        Singleton<SoundManager>.Instance.PlayButtonSound();
        RefreshToggles();
    }

    public void OnClickVibrateBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        SaveData.SetVibrateState(SaveData.GetVibrateState() ? 0 : 1);
        RefreshToggles();
    }

    /// <summary>
    /// The platform keeps the notification choice; GameManager.SetNotification reads it when the
    /// app is left.
    /// </summary>
    public void OnClickNotificationBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        NotificationOn = !NotificationOn;
        Platform.SetNotificationStatus(NotificationOn);
        RefreshToggles();
    }

    public void OnClickCreditBtn()
    {
        Singleton<SoundManager>.Instance.PlayButtonSound();
        IsWaitCredit = true;
        Singleton<UIManager>.Instance.uicredit.ShowUI();
    }

    private void RefreshToggles()
    {
        ShowToggle(MusicSp, MusicLabel, SaveData.GetMusicState() == 1);
        ShowToggle(SoundSp, SoundLabel, SaveData.GetSoundState() == 1);
        ShowToggle(VibrateSp, VibrateLabel, SaveData.GetVibrateState());
        ShowToggle(NotificationSp, NotificationLabel, NotificationOn);
    }

    private void ShowToggle(SpriteWidget sprite, TextLabel label, bool isOn)
    {
        sprite.spriteName = isOn ? "Toggle_On" : "Toggle_Off";
        label.text = isOn ? "ON" : "OFF";
    }
}
