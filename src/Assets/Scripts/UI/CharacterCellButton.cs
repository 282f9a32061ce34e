/*
 * Displays one character icon cell. SetInformation stores the character and sets the face, sortie,
 * party, dead, abnormal and lock icons, filtered by the DisplayType chosen earlier with
 * SetDisplay. A tap raises OnClickCharacterCell; holding for 0.3 seconds opens the Status scene
 * for the character and raises OnLongClickCharacterCell. SetSort and SetSelectNum layer the sort
 * value and the selection order on top.
 */
using def;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using util;

public class CharacterCellButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler {
  public delegate void OnClick_CharacterCell(long trn_character_stack_id);
  public delegate void OnLongClick_CharacterCell(long trn_character_stack_id);
  public event OnClick_CharacterCell OnClickCharacterCell;
  public event OnLongClick_CharacterCell OnLongClickCharacterCell;

  [SerializeField] private Button button;
  [SerializeField] private Image iconFace;
  [SerializeField] private GameObject iconShutugekichu;
  [SerializeField] private IconPartyIndex iconPartyIndex;
  [SerializeField] private GameObject bgSelect;
  [SerializeField] private Text selectNum;
  [SerializeField] private IconCharaDeadFlg iconCharaDeadFlg;
  [SerializeField] private GameObject iconAbnormal;
  [SerializeField] private GameObject iconLock;
  [SerializeField] private Text level;
  [SerializeField] private GameObject coverSelected;
  [SerializeField] private Text sortParam;

  private bool isPressed = false;

  /// <summary>
  /// Full shows every badge; MyPage hides the dead flag, abnormal and lock icons; Party hides the
  /// sortie and party-number icons. SetDisplay must be called before SetInformation, which reads
  /// the type.
  /// </summary>
  public enum DisplayType { Full, MyPage, Party }
  private DisplayType displayType = DisplayType.Full;

  // -------- コンポーネントキャッシュ --------
  common.Character character;

  void Start()
  {
    transform.localScale = Vector3.one;
  }

  public void SetDisplay(DisplayType displayType)
  {
    this.displayType = displayType;
  }

  public void DestroyButton()
  {
    iconFace.raycastTarget = false;
    Destroy(button);
  }

  //名前、レベル、アイコンセット
  public void SetInformation(common.Character character, bool isSortie = false, int party_index = -1, bool isDisabled = false)
  {
    // A cell for a character in sortie, or one marked disabled, is not interactable; any selection
    // highlight is cleared each time this runs.
    this.character = character;

    // ボタンを有効化/無効化
    button.interactable = !isSortie && !isDisabled;

    //スプライトのセット
    SetSprite(character);

    // 出撃中
    SetShutugekichu(isSortie);

    // 何番部隊
    SetParty(party_index);

    // 死亡フラグ
    SetDeadFlg(character.dead_flg);

    // 状態異常
    SetAbnormal(character.IsAbnormal);

    // ロック
    SetLock(ExtensionNumber.ToBool(character.isLock));

    bgSelect.SetActive(false);
    coverSelected.SetActive(false);
  }

  /// <summary>
  /// num is zero-based and shown one-based, so 0 shows "1"; a negative value (the default) hides
  /// the highlight and cover and leaves the old number text.
  /// </summary>
  public void SetSelectNum(int num = -1)
  {
    // 選択中のキャラ
    bgSelect.SetActive(num >= 0);
    coverSelected.SetActive(num >= 0);
    
    // 選択番号
    if(num >= 0)
    {
      selectNum.text = (num + 1).ToString();
    }
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    this.isPressed = true;

    // Schedules the long-press check for 0.3 seconds later; OnPointerUp cancels it if the pointer
    // is released first.
    Invoke("CheckButtonPress", .3f);
  }

  /// <summary>
  /// Clears isPressed so that the later pointer-up does not call CancelInvoke, opens Status for
  /// this character, then notifies long-click subscribers.
  /// </summary>
  void CheckButtonPress()
  {
    if (this.isPressed)
    {
      AudioManager.instance.PlayYes();

      this.isPressed = false;
      GameManager.instance.selectStatusCharacter = character.id;
      GameManager.instance.AdditiveScene("Status");
      if (OnLongClickCharacterCell != null)
      {
        OnLongClickCharacterCell(character.id);
      }
    }
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    if (this.isPressed)
    {
      this.isPressed = false;
      CancelInvoke();
    }
  }

  public void OnClick_CharacterButton()
  {
    if (OnClickCharacterCell != null)
    {
      OnClickCharacterCell(character.id);
    }
  }

  void SetSprite(common.Character c)
  {
    if (c == null) return;

    if (c.mst_character_id > 0)
    {
      Sprite spr = AssetBundleKeeper.GetCharaIcon(c);
      iconFace.sprite = spr;
      // Unity's Object-to-bool conversion hides the image when no icon sprite is found.
      iconFace.enabled = spr;
    }
    else
    {
      iconFace.enabled = false;
    }
  }

  void SetShutugekichu(bool isShow)
  {
    isShow = isShow && displayType == DisplayType.Full;
    iconShutugekichu.SetActive(isShow);
  }

  void SetParty(int party_index)
  {
    if (displayType != DisplayType.Full)
    {
      party_index = -1;
    }
    iconPartyIndex.SetInformation(party_index);
  }

  void SetDeadFlg(int dead_flg)
  {
    if (displayType == DisplayType.MyPage)
    {
      dead_flg = 0;
    }
    iconCharaDeadFlg.SetInformation(dead_flg);
  }

  void SetAbnormal(bool isShow)
  {
    isShow = isShow && displayType != DisplayType.MyPage;
    iconAbnormal.SetActive(isShow);
  }

  void SetLock(bool isShow)
  {
    isShow = isShow && displayType != DisplayType.MyPage;
    iconLock.SetActive(isShow);
  }

  static Dictionary<string, int> cl;

  /// <summary>
  /// Shows the stat that matches the sort label; レベル, 入手 and 部隊 all show the level, and an unknown
  /// label leaves the text as it was. SetInformation must run first, because this reads the stored
  /// character.
  /// </summary>
  public void SetSort(string buttonName)
  {
    switch (buttonName)
    {
      case "レア":
        sortParam.text = character.rare.ToString();
        break;
      case "レベル":
      case "入手":
      case "部隊":
        sortParam.text = "Lv." + character.level;
        break;
      case "体力":
        sortParam.text = character.hp.ToString();
        break;
      case "撃剣":
        sortParam.text = character.str.ToString();
        break;
      case "防御":
        sortParam.text = character.vit.ToString();
        break;
      case "銃術":
        sortParam.text = character.dex.ToString();
        break;
      case "医術":
        sortParam.text = character.pie.ToString();
        break;
      case "俊敏":
        sortParam.text = character.agi.ToString();
        break;
      case "学識":
        sortParam.text = character.@int.ToString();
        break;
      case "命運":
        sortParam.text = character.luk.ToString();
        break;
      case "スキル":
        sortParam.text = character.SkillCountString;
        break;
      default:
        break;
    }
  }

  public void HideSort()
  {
    sortParam.text = string.Empty;
  }

  public long GetID
  {
    get
    {
      return character.id;
    }
  }

  public common.Character GetCharacter
  {
    get
    {
      return character;
    }
  }
}
