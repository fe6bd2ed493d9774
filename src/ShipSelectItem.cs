/*
 * Drives one entry in a ship selection list. UpdateInfo must run first, because every other method
 * reads the ShipData it stores. A click sends the ship's ID to the stored callback, and Onselect
 * then lights SelectFlag only on the item whose ID matches. Lock and tip markers are worked out
 * from SaveData's ship state, coin count and free-use player.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ShipSelectItem : MonoBehaviour
{
    public delegate void ShipSelectCallback(string shipId);

    public SpriteWidget PlayerIcon;

    public SpriteWidget LockFlag;

    public SpriteWidget SelectFlag;

    public SpriteWidget TipsFlag;

    public ShipSelectItem.ShipSelectCallback backcallselect;

    private ShipData curshipdata;

    /// <summary>
    /// Meant to be called on every item with the same ID, so only the matching item keeps
    /// SelectFlag on.
    /// </summary>
    public void Onselect(string shipId)
    {
        if (shipId.Equals(this.curshipdata.ID))
        {
            this.SelectFlag.enabled = true;
        }
        else
        {
            this.SelectFlag.enabled = false;
        }
    }

    public void OnClickItem()
    {
        if (this.backcallselect != null)
        {
            this.backcallselect(this.curshipdata.ID);
        }
    }

    public void UpdateInfo(ShipData shipData, ShipSelectItem.ShipSelectCallback callback = null)
    {
        this.curshipdata = shipData;
        this.backcallselect = callback;
        this.SelectFlag.enabled = false;
        this.PlayerIcon.spriteName = shipData.IconName;
        // An unlock type of -1 keeps the lock flag on, but the icon stays at full opacity.
        if (this.curshipdata.m_UnlockType == -1)
        {
            this.LockFlag.enabled = true;
            this.PlayerIcon.alpha = 1f;
        }
        else
        {
            int shipState = SaveData.GetShipState(this.curshipdata.ID);
            // A ship counts as unlocked if its state is at least 1, or if its ID, parsed as an
            // integer, equals the free-use player.
            if (shipState >= 1 || SaveData.GetFreeUsePlayer() == int.Parse(this.curshipdata.ID))
            {
                this.LockFlag.enabled = false;
                this.PlayerIcon.alpha = 1f;
            }
            else
            {
                this.LockFlag.enabled = true;
                this.PlayerIcon.alpha = 0.5f;
            }
        }
    }

    public void UpdateTipsFlag()
    {
        int shipState = SaveData.GetShipState(this.curshipdata.ID);
        if (this.curshipdata.m_UnlockType == -1)
        {
            this.TipsFlag.enabled = false;
        }
        else if (SaveData.GetFreeUsePlayer() == int.Parse(this.curshipdata.ID))
        {
            this.TipsFlag.enabled = false;
        }
        else if (shipState == 1)
        {
            if (this.curshipdata.m_UnlockType == 1)
            {
                this.TipsFlag.enabled = false;
            }
            else
            {
                this.TipsFlag.enabled = true;
            }
        }
        else if (shipState == 2)
        {
            this.TipsFlag.enabled = false;
        }
        else if (shipState == 0)
        {
            // With state 0 and unlock type 1, the tip shows once coins reach the cost. For
            // example, 500 coins against an m_UnlockNum of 500 shows it.
            if (this.curshipdata.m_UnlockType == 1 && SaveData.GetCurCoin() >= this.curshipdata.m_UnlockNum)
            {
                this.TipsFlag.enabled = true;
            }
            else
            {
                this.TipsFlag.enabled = false;
            }
        }
    }

    /// <summary>
    /// Clears the lock look for the matching ship without reading SaveData again.
    /// </summary>
    public void UpdateInfo(string shipId)
    {
        if (shipId.Equals(this.curshipdata.ID))
        {
            this.LockFlag.enabled = false;
            this.PlayerIcon.alpha = 1f;
        }
    }
}
