/*
 * Routes a status request to one of five detail panels by status type and keeps the selected id so
 * the close callback can report it. A caller either passes the type to Open directly, or sets it
 * first with setStatusType and then calls Open with only the id. The return button asks every
 * panel to close; only active panels animate. The item, weapon, guard and ticket panels call back
 * into OnCompleteClose here when their shrink ends, which hides this parent.
 */
using System;
using UnityEngine;
using util;

public class ItemStatus : MonoBehaviour
{
    //ステータスのタイプ
    public enum ItemStatusType
    {
        MstItem = 0,
        MstWeapon,
        MstGuard,
        MstAccessory, 
        MstCharacter,
        MstTicket,
        MstJewel,
        MstSeed,
        MstTrainingStone,
        MstValuable, 
        TrnItem,
        TrnWeapon,
        TrnGuard,
        TrnAccessory,
        TrnCharacter,
        TrnTicket,
        TrnJewel,
        TrnSeed,
        TrnTrainingStone,
        None
    }

    [SerializeField]
    [Header("Inspector")]
    private ItemStatusInfo itemStatusInfo;

    [SerializeField]
    private WeaponStatusInfo weaponStatusInfo;

    [SerializeField]
    private GuardStatusInfo guardStatusInfo;

    [SerializeField]
    private CharacterStatusInfo characterStatusInfo;

    [SerializeField]
    private TicketStatusInfo ticketStatusInfo;

    /// <summary>
    /// Set by setCallbackClose and invoked with selectItemID when the return button runs; it may
    /// stay null.
    /// </summary>
    private System.Action<long> callbackClose;

    //選択中のアイテムのグッズ
    public long selectItemID;
    //選択中のステータスタイプ
    public ItemStatusType selectItemStatusType = ItemStatusType.None;

	private void Start ()
    {
	    
	}

    //セット
    public void setStatusType(ItemStatusType type)
    {
        selectItemStatusType = type;
    }

    public void setCallbackClose(System.Action<long> callback)
    {
        callbackClose = callback;
    }

    public void Open(long value)
    {
        // Uses the type from the last setStatusType call; with the initial None it falls to the
        // default branch and closes.
        Open(selectItemStatusType, value);
    }

    public void Open(ItemStatusType type, long value)
    {
        AudioManager.instance.PlayYes();
        // Stored before dispatch so the close callback reports this id.
        selectItemID = value;

        switch (type)
        {
            case ItemStatusType.MstItem:
            case ItemStatusType.MstJewel:
            case ItemStatusType.MstSeed:
            case ItemStatusType.TrnItem:
            case ItemStatusType.TrnJewel:
            case ItemStatusType.TrnSeed:
                itemStatusInfo.Open(type, value);
                break;
            case ItemStatusType.MstTicket:
            case ItemStatusType.MstTrainingStone:
            case ItemStatusType.TrnTicket:
            case ItemStatusType.TrnTrainingStone:
                ticketStatusInfo.Open(type, value);
                break;
            case ItemStatusType.MstWeapon:
            case ItemStatusType.TrnWeapon:
                weaponStatusInfo.Open(type, value);
                break;
            case ItemStatusType.MstGuard:
            case ItemStatusType.MstAccessory:
            case ItemStatusType.TrnGuard:
            case ItemStatusType.TrnAccessory:
                guardStatusInfo.Open(type, value);
                break;
            case ItemStatusType.MstCharacter:
                characterStatusInfo.Open((int)value);
                break;
            // Covers None, MstValuable and TrnCharacter, which no panel here shows.
            default:
                OnClick_ReturnButton();
                break;
        }
        gameObject.SetActive(true);
    }

    public void OnClick_ReturnButton()
    {
        AudioManager.instance.PlayReturn();
        itemStatusInfo.Close();
        weaponStatusInfo.Close();
        guardStatusInfo.Close();
        characterStatusInfo.Close();
        ticketStatusInfo.Close();
        // The callback fires right away, before any close animation has finished.
        if (callbackClose != null)
        {
            callbackClose(selectItemID);
        }
    }

    /// <summary>
    /// Called by whichever panel finishes its close animation.
    /// </summary>
    public void OnCompleteClose()
    {
        gameObject.SetActive(false);
    }
}
