/*
 * Guard and accessory detail panel: both types share one layout of name, description, physical and
 * magic defense, evasion, icon and enchant list. Open picks the record by status type. Owned (Trn)
 * records also cache their id, lock flag and goods type so the lock button saves to the right
 * store; master records leave the lock image hidden. Close shrinks the panel, and when the tween
 * ends OnCompleteClose hides it and then the ItemStatus parent.
 */
using mst;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using util;

public class GuardStatusInfo : MonoBehaviour
{
    [Header("Inspector")]
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text physicText;

    [SerializeField]
    private Text magicText;

    [SerializeField]
    private Text evasionText;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Transform contents;

    [SerializeField]
    private Image lockButtonImage;

    [SerializeField]
    private Sprite spriteLock;
    [SerializeField]
    private Sprite spriteUnLock;

    [SerializeField]
    private ItemStatus itemStatus;

    [SerializeField]
    [Header("Prefab")]
    private Text enchantText;


    /// <summary>
    /// These three are set only on the Trn paths and keep their last values after a master record
    /// is opened.
    /// </summary>
    private long trn_equipment_id;
    private bool isLock = false;
    private def.GoodsType goodsType;

	private void Start ()
    {
        
	}

    public void Open(ItemStatus.ItemStatusType type, long value)
    {
        gameObject.SetActive(true);

        Guard g = null;
        Accessory a = null;

        // Hidden first so master records show no lock; updateLockIcon turns it back on for owned
        // ones.
        lockButtonImage.enabled = false;

        switch (type)
        {
            case ItemStatus.ItemStatusType.TrnGuard:
                g = (Guard)GoodsDatabase.GetEquipmentStatus(value, def.GoodsType.Guard);
                isLock = g.IsLock;
                trn_equipment_id = g.id;
                // Remembered so OnClick_LockButton saves to the guard or the accessory store.
                goodsType = def.GoodsType.Guard;
                updateLockIcon();
                SetInformation(g);
                break;
            case ItemStatus.ItemStatusType.MstGuard:
                g = (Guard)GoodsDatabase.GetMstGoodsStatus((int)value, def.GoodsType.Guard);
                SetInformation(g);
                break;
            case ItemStatus.ItemStatusType.TrnAccessory:
                a = (Accessory)GoodsDatabase.GetEquipmentStatus(value, def.GoodsType.Accessory);
                isLock = a.IsLock;
                trn_equipment_id = a.id;
                goodsType = def.GoodsType.Accessory;
                updateLockIcon();
                SetInformation(a);
                break;
            case ItemStatus.ItemStatusType.MstAccessory:
                a = (Accessory)GoodsDatabase.GetMstGoodsStatus((int)value, def.GoodsType.Accessory);
                SetInformation(a);
                break;
        }

        

        // Starting from zero scale lets the open tween grow the panel; Stop cancels a close tween
        // still running on the same object.
        transform.localScale = new Vector3(0f, 0f, 0f);
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, def.GameSystem.OPEN_ANIME_HASH);
    }

    public void Close()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        // Cloned so adding the "oncomplete" key leaves the shared table unchanged; calling
        // Hashtable.Add on the shared table would throw once the key already existed.
        Hashtable ht = def.GameSystem.CLOSE_ANIME_HASH.Clone() as Hashtable;
        ht.Add("oncomplete", "OnCompleteClose");
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject, ht);
        return;
    }

    private void OnCompleteClose()
    {
        gameObject.SetActive(false);
        itemStatus.OnCompleteClose();
    }

    private void SetInformation(Guard g)
    {
        string name = g.name;
        // A training value of 2 turns "Name" into "Name+2"; 0 or less leaves the name bare.
        if (g.training_value > 0)
        {
            name += "+" + g.training_value;
        }
        string description = g.description;
        string physic = g.physical_defense.ToString();
        string magic = g.magic_defense.ToString();
        string evasion = g.evasion_rate.ToString();

        nameText.text = name;
        descriptionText.text = description;
        physicText.text = physic;
        magicText.text = magic;
        evasionText.text = evasion;

        iconImage.sprite = AssetBundleKeeper.GetIcon(g);

        CreateEnchantList(g);
    }
    //info 데이터
    private void SetInformation(Accessory a)
    {
        string name = a.name;
        if (a.training_value > 0)
        {
            name += "+" + a.training_value;
        }
        string description = a.description;
        string physic = a.physical_defense.ToString();
        string magic = a.magic_defense.ToString();
        string evasion = a.evasion_rate.ToString();

        nameText.text = name;
        descriptionText.text = description;
        physicText.text = physic;
        magicText.text = magic;
        evasionText.text = evasion;

        iconImage.sprite = AssetBundleKeeper.GetIcon(a);

        CreateEnchantList(a);
    }

    /// <summary>
    /// Rebuilds the enchant labels: old children are destroyed, then one label is cloned from
    /// enchantText for each nonzero id found in the master lookup, in slot order.
    /// </summary>
    private void CreateEnchantList(Equipment e)
    {
        contents.DestroyChildren();
        int[] enchantIds = e.GetEnchants;
        Dictionary<int, mst_Enchant> mstEnchantList = GoodsDatabase.GetEnchants(enchantIds);
        for (int i = 0; i < enchantIds.Length; i++)
        {
            int id = enchantIds[i];
            // A zero id is an empty enchant slot.
            if (id == 0) continue;
            if (mstEnchantList.ContainsKey(id))
            {
                Text enchantLabel = contents.InstantiateChild<Text>(enchantText.gameObject);
                enchantLabel.text = mstEnchantList[id].name;
            }
        }

    }

    public void OnClick_LockButton()
    {
        AudioManager.instance.PlaySelect();
        // Flips the cached flag, redraws the icon, then saves the new flag for the cached id and
        // goods type.
        isLock = !isLock;
        updateLockIcon();
        GoodsDatabase.UpdateLockFlag(trn_equipment_id, isLock, goodsType);
    }

    private void updateLockIcon()
    {
        // Enabling here is what makes the lock image visible for owned records.
        lockButtonImage.enabled = true;
        if (isLock)
        {
            lockButtonImage.sprite = spriteLock;
        }
        else
        {
            lockButtonImage.sprite = spriteUnLock;
        }
    }
    
}
