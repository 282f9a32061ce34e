/*
 * Ticket detail panel: for a master ticket it merges the master record with the stacked record's
 * free_count, shows name, count and an icon, and scales in. Closing follows the same
 * shrink-then-hide pattern as the other status panels.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TicketStatusInfo : MonoBehaviour
{
    [Header("Inspector")]
    [SerializeField]
    private Text nameText;

    [SerializeField]
    private Text countText;

    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private ItemStatus itemStatus;

    [Header("Sources")]
    [SerializeField]
    private Sprite[] IconTicketSprite;

    private void Start()
    {

    }

    public void Open(ItemStatus.ItemStatusType type, long id)
    {
       switch( type )
        {
            case ItemStatus.ItemStatusType.MstTicket:
                Ticket ticketMaster = SupplyDatabase.GetTicketMaster((int)id);
                // The stack may be null; then free_count is left as the master record has it.
                Ticket ticketStack = SupplyDatabase.GetTicketStack((int)id);
                // The id is written onto the record because SetInformation picks the icon from
                // mst_ticket_id.
                ticketMaster.mst_ticket_id = (int)id;
                if (ticketStack != null)
                {
                    ticketMaster.free_count = ticketStack.free_count;
                }
               
                SetInformation(ticketMaster);
                break;
            case ItemStatus.ItemStatusType.TrnTicket:

                break;
            case ItemStatus.ItemStatusType.MstTrainingStone:

                break;
            case ItemStatus.ItemStatusType.MstValuable:

                return;
        }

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
        // iTween's oncomplete calls OnCompleteClose on this object by name when the shrink ends,
        // which hides it and then the ItemStatus parent.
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

    private void SetInformation(string name, int count)
    {
        nameText.text = name;
        countText.text = count.ToString();
    }

    private void SetInformation(Ticket ticket)
    {
        nameText.text = ticket.name;
        countText.text = ticket.Count.ToCommaFormat();

        // Two ids share each icon: ids 1 and 2 use index 0, and ids 3 and 4 use index 1, so the
        // array needs an entry for every pair.
        Sprite icon = IconTicketSprite[(ticket.mst_ticket_id - 1) / 2];
        iconImage.enabled = icon != null;
        iconImage.sprite = icon;

        gameObject.SetActive(true);
    }
}
