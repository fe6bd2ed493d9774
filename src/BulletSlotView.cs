/*
 * Shows one bullet in a selection list: its icon plus a lock flag, a selection flag and a tips
 * flag. All of these are driven by the BulletData given to UpdateInfo(BulletData) and by the state
 * from SaveData.GetBulletState. That overload must run first, since every other method reads
 * curbulletdata. Clicks report the bullet ID through backcallselect, and callers can then pass
 * that ID to Onselect and UpdateInfo(string) on each slot.
 */
using UnityEngine;

public class BulletSlotView : MonoBehaviour
{
    public SpriteWidget PlayerIcon;

    public SpriteWidget LockFlag;
    public SpriteWidget SelectFlag;
    public SpriteWidget TipsFlag;

    public delegate void BulletSelectHandler(string bulletId);

    public BulletSelectHandler backcallselect;

    BulletData curbulletdata;

    public void UpdateTipsFlag()
    {
        // The tip shows for state 1 with an unlock type other than 1, or for state 0 with unlock
        // type 1 and coins of at least m_UnlockNum. States outside 0 to 2 leave the flag as it
        // was.
        int curstate = SaveData.GetBulletState(curbulletdata.ID);
        if (curbulletdata.m_UnlockType <= 0)
        {
            TipsFlag.enabled = false;
        }
        else if (curstate == 1)
        {
            if (curbulletdata.m_UnlockType == 1)
            {
                TipsFlag.enabled = false;
            }
            else
            {
                TipsFlag.enabled = true;
            }
        }
        else if (curstate == 2)
        {
            TipsFlag.enabled = false;
        }
        else if (curstate == 0)
        {
            if ((curbulletdata.m_UnlockType == 1) && (SaveData.GetCurCoin() >= curbulletdata.m_UnlockNum))
            {
                TipsFlag.enabled = true;
            }
            else
            {
                TipsFlag.enabled = false;
            }
        }
    }

    public void UpdateInfo(string bulletId)
    {
        // This method only unlocks and never locks; a slot whose ID differs is left unchanged.
        if (bulletId.Equals(curbulletdata.ID))
        {
            LockFlag.enabled = false;
            PlayerIcon.alpha = 1f;
        }
    }

    public void Onselect(string bulletId)
    {
        if (bulletId.Equals(curbulletdata.ID))
        {
            SelectFlag.enabled = true;
        }
        else
        {
            SelectFlag.enabled = false;
        }
    }

    public void OnClickItem()
    {
        if (backcallselect != null)
        {
            backcallselect(curbulletdata.ID);
        }
    }

    public void UpdateInfo(BulletData data, BulletSelectHandler onSelect = null)
    {
        curbulletdata = data;
        backcallselect = onSelect;
        SelectFlag.enabled = false;
        PlayerIcon.spriteName = data.IconName;
        if (curbulletdata.m_UnlockType <= 0)
        {
            LockFlag.enabled = false;
            PlayerIcon.alpha = 1f;
        }
        else
        {
            int curstate = SaveData.GetBulletState(curbulletdata.ID);
            // Any state of 1 or above counts as unlocked; locked icons are dimmed to half alpha.
            if (curstate >= 1)
            {
                LockFlag.enabled = false;
                PlayerIcon.alpha = 1f;
            }
            else
            {
                LockFlag.enabled = true;
                PlayerIcon.alpha = 0.5f;
            }
        }


    }

}
