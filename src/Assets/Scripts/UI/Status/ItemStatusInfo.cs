/*
 * Item detail panel: fills name, description, count and icon for an owned item or a master item,
 * then scales in. Closing scales out and, when done, hides the panel and tells ItemStatus to hide
 * the parent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ItemStatusInfo : MonoBehaviour
{
    [Header("Inspector")]
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text descriptionText;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private ItemStatus itemStatus;

	private void Start ()
    {
        
	}

    public void Open(ItemStatus.ItemStatusType type,long id)
    {
        gameObject.SetActive(true);

        switch (type)
        {
            case ItemStatus.ItemStatusType.TrnItem:
                Item item = GoodsDatabase.GetItem(id);
                SetInformation(item);
                break;
            case ItemStatus.ItemStatusType.MstItem:
                Item itemMst = (Item)GoodsDatabase.GetMstGoodsStatus((int)id, def.GoodsType.Item);
                // The count shown for a master item comes from getItemCount for the same id and is
                // written onto the master record.
                itemMst.count = GoodsDatabase.getItemCount((int)id);
                SetInformation(itemMst);
                break;
            case ItemStatus.ItemStatusType.MstJewel:

                break;
            case ItemStatus.ItemStatusType.MstSeed:

                break;
            case ItemStatus.ItemStatusType.MstValuable:

                // MstValuable returns before the scale-in, so the panel stays active at its
                // current scale.
                return;
        }

        // Scale starts at zero so the open tween grows the panel from nothing; Stop first cancels
        // any tween running on this object.
        transform.localScale = new Vector3(0f,0f,0f);
        iTween.Stop(gameObject);
        iTween.ScaleTo(gameObject,def.GameSystem.OPEN_ANIME_HASH);
    }

    public void Close()
    {
        if (!gameObject.activeSelf)
        {
            return;
        }
        // Cloning keeps the shared close settings unchanged; adding "oncomplete" to the shared
        // table directly would throw on the second close, since the key would already exist.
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

    private void SetInformation(Item item)
    {
        nameText.text = item.name;
        descriptionText.text = item.description;
        countText.text = item.count.ToCommaFormat();

        //アイテムの画像をセット
        Sprite icon = AssetBundleKeeper.GetIcon(item);
        // A null icon disables the Image so no empty sprite is drawn.
        iconImage.enabled = icon != null;
        iconImage.sprite = icon;
    }

    private void SetInformation(Ticket ticket)
    {
        nameText.text = ticket.name;
        descriptionText.text = string.Empty;
        countText.text = ticket.Count.ToCommaFormat();

        gameObject.SetActive(true);
    }


    private void setInformationMstData(string name, string description, int count)
    {
        nameText.text = name;
        descriptionText.text = description;
        countText.text = count.ToString();

        gameObject.SetActive(true);
    }
}
