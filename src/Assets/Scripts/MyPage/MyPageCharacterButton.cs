/*
 * Acts as one member slot of a party on the my page screen. SetInformation rebuilds the face cell
 * from the stored character data and records the slot index and party status. A click then either
 * opens the Status scene for a party in a dungeon or stores the slot in GameManager and calls the
 * party detail panel. A long press on the cell asks the scene to hide its canvas.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MyPageCharacterButton : MonoBehaviour
{
    [Header("Inspectors")]
    [SerializeField]
    private Text txt;
    [SerializeField]
    private Image nameBG;
    [SerializeField]
    private RectTransform faceContainer;
    [SerializeField]
    private MyPage.MyPagePartyDetailPanel myPagePartyDetailPanel;
    [SerializeField]
    private MyPageScene myPageScene;
    [Header("Prefabs")]
    [SerializeField]
    private CharacterCellButton characterCellButton;

    private long character_stack_id;
    private int myIndex;
    private common.Party.Status partyStatus;
    private bool isExist;
    private bool isPressed;

    public void SetInformation(int character_stack_id, int index, common.Party.Status partyStatus)
    {
        this.character_stack_id = character_stack_id;
        this.myIndex = index;
        this.partyStatus = partyStatus;

        // Old cells are destroyed first, so repeated calls leave a single cell.
        faceContainer.DestroyChildren();

        var data = CharacterDatabase.GetCharacterData(character_stack_id);
        // Only a common.Character gets a cell; otherwise the slot is marked as not existing and
        // GotoStatus ignores clicks.
        if (data is common.Character)
        {
            var cell = faceContainer.InstantiateChild<CharacterCellButton>(characterCellButton.gameObject, string.Empty);
            cell.SetDisplay(CharacterCellButton.DisplayType.Party);
            cell.SetInformation(data, false, -1, false);
            // The handlers are attached to the newly created cell, so each call subscribes them
            // once.
            cell.OnClickCharacterCell += OnClickCharacterCell;
            cell.OnLongClickCharacterCell += OnLongClickCharacterCell;

            // An id of 0 or less counts as an empty slot: no name, no sort label and no name
            // background.
            isExist = data.id > 0;
            if (isExist)
            {
                txt.text = data.name;
                cell.SetSort("レベル");
            }
            else
            {
                txt.text = string.Empty;
                cell.HideSort();
            }
            nameBG.enabled = isExist;
        }
        else
        {
            isExist = false;
            nameBG.enabled = false;
        }
    }

    private void OnClickCharacterCell(long trn_character_stack_id)
    {
        OnClick_CharacterButton();
    }

    public void OnClick_CharacterButton()
    {
        // In any status other than Dungeon, the index and character go to GameManager before the
        // detail panel is called, even for an empty slot.
        if (partyStatus == common.Party.Status.Dungeon)
        {
            GotoStatus();
        }
        else
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();
            util.MonoSingleton<GameManager>.instance.selectPartyMemberIndex = myIndex;
            util.MonoSingleton<GameManager>.instance.selectBaseCharacter = character_stack_id;
            myPagePartyDetailPanel.OnClick_CharacterButton();
        }
    }

    private void GotoStatus()
    {
        // Empty slots do nothing here, not even a sound.
        if (!isExist) return;
        util.MonoSingleton<AudioManager>.instance.PlayYes();
        util.MonoSingleton<GameManager>.instance.selectPartyMemberIndex = myIndex;
        util.MonoSingleton<GameManager>.instance.selectStatusCharacter = character_stack_id;
        myPageScene.AdditiveScene("Status");
    }

    void OnLongClickCharacterCell(long trn_character_stack_id)
    {
        myPageScene.SetCanvas(false);
    }
}
