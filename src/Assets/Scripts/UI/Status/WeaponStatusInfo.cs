/*
 * Weapon detail panel: loads an owned or master weapon and shows its name with training bonus,
 * description, power range, attack count, hit, icon and enchant names under contents. Only owned
 * weapons get the lock button. Toggling it flips the cached lock state, redraws the icon and
 * writes the flag back through GoodsDatabase using the stored id. Close shrinks the panel and
 * hides it and the ItemStatus parent when the tween completes.
 */
using mst;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using util;

public class WeaponStatusInfo : MonoBehaviour
{
    [Header("Inspector")]
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text powerText;

    [SerializeField]
    private Text attackCountText;

    [SerializeField]
    private Text hitText;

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
    /// Set only when an owned weapon is opened; the lock toggle writes to this id.
    /// </summary>
    private long trn_weapon_id;
    private bool isLock = false;

	private void Start ()
    {
	    
	}

    
    public void Open(ItemStatus.ItemStatusType type,long value)
    {
        gameObject.SetActive(true);

        Weapon w = null;
        // Hidden by default; updateLockIcon turns it back on only on the owned path.
        lockButtonImage.enabled = false;
        switch (type)
        {
            case ItemStatus.ItemStatusType.TrnWeapon:
                w = (Weapon)GoodsDatabase.GetEquipmentStatus(value, def.GoodsType.Weapon);
                isLock = w.IsLock;
                trn_weapon_id = w.id;
                updateLockIcon();
                break;
            case ItemStatus.ItemStatusType.MstWeapon:
                w = (Weapon)GoodsDatabase.GetMstGoodsStatus((int)value, def.GoodsType.Weapon);
                break;
        }

        setInformationMstData(w);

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
        // The shared close table is cloned so adding oncomplete leaves it untouched for the next
        // close.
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

    private void setInformationMstData(Weapon w)
    {
        string name = w.name;
        // A training value of 3 gives "Name+3"; zero adds no suffix.
        if(w.training_value > 0)
        {
            name += "+" + w.training_value;
        }
        string description = w.description;
        // Min 10 and max 15 display as "10~15".
        string power = w.min_power + "~" + w.max_power;
        string attackCount = w.attack_count.ToString();
        string hit = w.hit.ToString();

        nameText.text = name;
        descriptionText.text = description;
        powerText.text = power;
        attackCountText.text = attackCount;
        hitText.text = hit;

        iconImage.sprite = AssetBundleKeeper.GetIcon(w);

        CreateEnchantList(w);
    }

    private void CreateEnchantList(Equipment e)
    {
        // Clears labels from a previous Open so enchants don't pile up.
        contents.DestroyChildren();
        int[] enchantIds = e.GetEnchants;
        Dictionary<int, mst_Enchant> mstEnchantList = GoodsDatabase.GetEnchants(enchantIds);
        for (int i = 0; i < enchantIds.Length; i++)
        {
            int id = enchantIds[i];
            // Id 0 marks an empty slot and is skipped, and ids the master lookup lacks are skipped
            // too, so labels follow slot order and a repeated id yields repeated labels.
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
        // The icon is updated from local state before the flag is saved.
        isLock = !isLock;
        updateLockIcon();
        GoodsDatabase.UpdateLockFlag(trn_weapon_id, isLock , def.GoodsType.Weapon);
    }

    private void updateLockIcon()
    {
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
