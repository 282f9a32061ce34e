/*
 * Shows an equipped-item slot with the item's name. A 0.3-second press opens the status window for
 * the stored trn id and status type. Releasing the pointer or leaving the button before then
 * cancels the window.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using common;

public class StatusEquipButton : MonoBehaviour
    , IPointerDownHandler
    , IPointerUpHandler
    , IPointerExitHandler
{
    [SerializeField]
    private Text equipText;

    [HeaderAttribute("Prefab")]
    //ステータス
    [SerializeField]
    private ItemStatus itemStatus;

    private bool isPressed = false;
    private long trnId;
    private ItemStatus.ItemStatusType itemStatusType = ItemStatus.ItemStatusType.None;

    // Use this for initialization
    void Start()
    {
    }

    // 装備表示の際の初期値のセット
    public void setInformation(string name, long trnId, ItemStatus.ItemStatusType statusType)
    {
        equipText.text = name;
        this.trnId = trnId;
        this.itemStatusType = statusType;
    }

    // ◆装備説明ウィンドウを出す
    // ボタンを押している間フレームが再描画され遅くなるので終了させる
    public void OnPointerDown(PointerEventData eventData)
    {
        isPressed = true;
        Invoke("CheckButtonPress", 0.3f);
    }

    private void CheckButtonPress()
    {
        if (isPressed)
        {
            isPressed = false;
            // A trn id of zero or less opens nothing, which is also the state before
            // setInformation is called.
            if (trnId > 0)
            {
                itemStatus.Open(itemStatusType, trnId);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (isPressed)
        {
            isPressed = false;
            CancelInvoke();
        }
    }

    // ◆ボタン上でpointerが離れる(他のオブジェクトの上に行く)と説明の表示をキャンセル
    public void OnPointerExit(PointerEventData eventData)
    {
        // Moving off the button cancels the pending call, so a press that slides away does not
        // open the window.
        CancelInvoke();
    }
}
