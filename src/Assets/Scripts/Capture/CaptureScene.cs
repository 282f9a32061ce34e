/*
 * Walks the player through a locally stored queue of captured characters, one at a time. For each
 * one it shows the name, rarity, portrait, growth stars and message, sends the player's chosen
 * answer to the server, and writes whatever the reply grants into local tables before animating
 * the outcome. captureCharacters and captureIndex act as a shared cursor. Every path that finishes
 * a character (a server reply or a cancel) deletes the current local row and advances the index.
 * setCaptureData then shows the next row, or returns to MyPage once the queue is used up. Server
 * results arrive in CaptureCallback, and the end of the fade animation comes back through
 * CaptureCloseCallback.
 */
using common;
using mst;
using response;
using send;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using util;
using def;

public class CaptureScene : MonoBehaviour
{
    // ------------ インスペクタ参照用 --------------
    [SerializeField, Header("Inspector")] private Text messageText;

    // ----------- 捕縛志士表示用 -----------
    [SerializeField] private Text nameText;
    /// <summary>
    /// Indexed by rarity minus one, so a rare value of 1 uses element 0; the array needs at least
    /// as many sprites as the highest rare value.
    /// </summary>
    [SerializeField] private Sprite[] characterRarityIconSprite;
    [SerializeField] private Image characterImage;
    [SerializeField] private Image imgRarityCharacter;
    /// <summary>
    /// star and star_dark are templates that get cloned for each slot; each clone is activated, so
    /// the templates themselves can stay inactive.
    /// </summary>
    [SerializeField] private Image star;
    [SerializeField] private Image star_dark;
    /// <summary>
    /// One container per growth stat, in the order vit, str, pie, dex, int, agi, luk;
    /// SetInformation indexes it from 0 to 6, so it needs at least seven entries.
    /// </summary>
    [SerializeField] private GameObject[] statusStarArea;

    // ------------ パネル -----------
    [SerializeField, Header("Panel")] private GameObject selectPanel;       // 選択用パネル
    [SerializeField] private GameObject buttonLayout;                      // ボタンレイアウト
    [SerializeField] private GameObject cancelButton;                 // キャンセル
    [SerializeField] private CaptureAnimationPanel animationPanel;              // アニメーションパネル
    [SerializeField] private NavigatorFukidashiContainer fukidashi;

    // ------------ プレハブ ------------
    [SerializeField, Header("Prefab")] public AssetBundleGetter assetBundleGetter;  // アセットバンドル取得

    /// <summary>
    /// Local capture rows loaded once in Start; captureIndex points at the row currently on screen
    /// and only moves forward.
    /// </summary>
    private List<local.local_capture_characters> captureCharacters;
    private int captureIndex;

    // Use this for initialization
    void Start()
    {
        captureCharacters = local.local_capture_characters.GetDatabaseList();
        captureIndex = 0;
        // A null list sends the player to MyPage at once; an empty list reaches setCaptureData,
        // whose count check does the same.
        if (captureCharacters == null)
        {
            ChangeScene("MyPage");
            return;
        }
        setCaptureData();
    }



    /// <summary>
    /// Fills the display for one character; the portrait arrives later through OnCompleteGetAB, so
    /// the previous sprite can remain until the bundle has loaded.
    /// </summary>
    public void SetInformation(Character c)
    {
        // 名前
        nameText.text = c.name;

        // レアリティ
        imgRarityCharacter.sprite = characterRarityIconSprite[c.rare - 1];

        // 画像
        AssetBundleGetter getter = Instantiate(assetBundleGetter);
        // A new getter instance is created for each call, and its result is delivered to
        // OnCompleteGetAB.
        getter.Setup(def.AssetBundleType.chara_port, c.asset_bundle_id.ToString(), OnCompleteGetAB);

        // ステータス
        int[] growths = new int[7];
        growths[0] = c.vit_growth;
        growths[1] = c.str_growth;
        growths[2] = c.pie_growth;
        growths[3] = c.dex_growth;
        growths[4] = c.@int_growth;
        growths[5] = c.agi_growth;
        growths[6] = c.luk_growth;

        // Each stat row is refilled with five stars: slots 0 up to the growth value are bright and
        // the rest dark. Example: growth 2 lights j = 0, 1, 2 and leaves j = 3, 4 dark, giving
        // three bright stars and two dark ones.
        for (int i = 0; i < growths.Length; i++)
        {
            // Clearing the row first stops stars from piling up when the next character is shown
            // in the same rows.
            ExtensionTransform.DestroyChildren(statusStarArea[i].transform);
            for (int j = 0; j < 5; j++)
            {
                if (j <= growths[i])
                {
                    Image s = Instantiate(star);
                    s.gameObject.SetActive(true);
                    s.transform.SetParent(statusStarArea[i].transform, false);
                }
                else
                {
                    Image s = Instantiate(star_dark);
                    s.gameObject.SetActive(true);
                    s.transform.SetParent(statusStarArea[i].transform, false);
                }
            }

        }
    }

    /// <summary>
    /// A null result leaves the previous image in place; the as cast gives null if the loaded asset
    /// is not a Sprite.
    /// </summary>
    void OnCompleteGetAB(UnityEngine.Object o)
    {
        if (o == null)
            return;
        characterImage.sprite = o as Sprite;
        characterImage.enabled = true;
    }

    /// <summary>
    /// Returns false and starts the change to MyPage once captureIndex has passed the end of the
    /// list. Otherwise it looks up master data for the current row's mst_character_id, builds a
    /// Character, and shows it together with the row's message. Callers use the return value to
    /// decide whether to reset the panels.
    /// </summary>
    public bool setCaptureData()
    {
        if (captureCharacters.Count <= captureIndex)
        {
            ChangeScene("MyPage");
            return false;
        }

        //モンスターパネル
        int id = captureCharacters[captureIndex].mst_character_id;
        mst_Character mc = CharacterDatabase.GetMstCharacterData(id);
        common.Character character = new common.Character(mc);
        SetInformation(character);

        messageText.text = captureCharacters[captureIndex].message;

        return true;
    }

    /// <summary>
    /// Hides the choice and cancel buttons so that no second request can be sent for the same row
    /// while this one is pending; selection is passed to the server as given, along with the row's
    /// id.
    /// </summary>
    public void OnClick_Capture(string selection)
    {
        //決定
        AudioManager.instance.PlayYes();

        //選択肢ボタンを表示できないように
        buttonLayout.SetActive(false);
        cancelButton.SetActive(false);

        // 通信中ダイアログを表示
        DialogManager.instance.waitDialog.Connecting();

        send.send_Capture sendData = new send.send_Capture(captureCharacters[captureIndex].id, selection);
        HttpManager.instance.Post(URL.HOBAKU, sendData, this.CaptureCallback);
    }

    /// <summary>
    /// An empty reply, or one without a "hobaku_result" key, falls through to the connect error at
    /// the bottom; a failed CheckResponse returns early. If the reply has
    /// achievement.character_stack, the character joins; otherwise it leaves, and any rewards are
    /// listed.
    /// </summary>
    public void CaptureCallback(string data)
    {
        Debug.Log(data);
        DialogManager.instance.waitDialog.Close();

        if (!string.IsNullOrEmpty(data))
        {
            response.response_Hobaku res;
            if (!ResponseHelper.CheckResponse(data, out res, DialogManager.instance.modalDialog)) return;

            bool isTarget = false;
            // Plain text search of the raw JSON, done before res.hobaku_result is touched.
            if (data.IndexOf("\"hobaku_result\"") >= 0)
            {
                string message = string.Empty;
                if (res.hobaku_result.achievement != null && res.hobaku_result.achievement.character_stack != null)
                {
                    foreach (trn.trn_CharacterStack character_stack in res.hobaku_result.achievement.character_stack)
                    {
                        // When the server leaves out next_exp, the experience value from level
                        // data 2 is filled in before the row is inserted.
                        if (character_stack.next_exp == null)
                        {
                            mst_Level lvData = TempleDatabase.GetLevelData(2);
                            character_stack.next_exp = lvData.Exp.ToString();
                        }
                        // Any failed local write shows a write error and returns at once. Earlier
                        // inserts from this reply are not undone here, the capture row is not
                        // deleted, and captureIndex does not move.
                        if (!character_stack.InsertDatabase())
                        {
                            DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                            return;
                        }
                    }
                    foreach (trn.trn_PlayerUnit player_unit in res.hobaku_result.achievement.trn_player_unit)
                    {
                        if (!player_unit.InsertDatabase())
                        {
                            DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                            return;
                        }
                    }
                    if (res.hobaku_result.trn_character_book != null)
                    {
                        if (!res.hobaku_result.trn_character_book.InsertDatabase())
                        {
                            DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                            return;
                        }
                    }

                    // Join message: the character's name, a line break, then the joined text.
                    message = res.hobaku_result.name + "\nが仲間になった";
                    isTarget = true;
                }
                else
                {
                    // Currency text is built only when game_coin is present. Each of the three
                    // amounts is added only when it is positive, as a rich-text run in the colour
                    // for its coin type, followed once by the received text and a newline.
                    // Example: game_coin "50", free_rg "0" and adventure_point "3" give a 銭50 run,
                    // then a 銀3 run, then the received text.
                    if (res.hobaku_result.move_player_data.game_coin != null)
                    {
                        if (int.Parse(res.hobaku_result.move_player_data.game_coin) > 0)
                        {
                            int amount = int.Parse(res.hobaku_result.move_player_data.game_coin);
                            message += "<color=#" + ColorUtility.ToHtmlStringRGBA(GameSystem.GetCoinColor(CoinType.game_coin)) + ">銭" + amount + "</color>";
                        }
                        if (int.Parse(res.hobaku_result.move_player_data.free_rg) > 0)
                        {
                            int amount = int.Parse(res.hobaku_result.move_player_data.free_rg);
                            message += "<color=#" + ColorUtility.ToHtmlStringRGBA(GameSystem.GetCoinColor(CoinType.rg)) + ">金" + amount + "</color>";
                        }
                        if (int.Parse(res.hobaku_result.move_player_data.adventure_point) > 0)
                        {
                            int amount = int.Parse(res.hobaku_result.move_player_data.adventure_point);
                            message += "<color=#" + ColorUtility.ToHtmlStringRGBA(GameSystem.GetCoinColor(CoinType.adventure_point)) + ">銀" + amount + "</color>";
                        }
                        message += "を受け取った\n";
                    }

                    // Each reward list is written locally and then named from master data, one
                    // received line per entry, in this order: guards, accessories, weapons, items,
                    // jewels, seeds, training stones.
                    if (res.hobaku_result.achievement != null)
                    {
                        if (res.hobaku_result.achievement.guard_stack != null)
                        {
                            foreach (trn.trn_GuardStack guard_stack in res.hobaku_result.achievement.guard_stack)
                            {
                                if (!guard_stack.InsertDatabase())
                                {
                                    DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                                    return;
                                }
                                message += GoodsDatabase.GetMstGoodsStatus(guard_stack.mst_guard_id, GoodsType.Guard).name + "を受け取った\n";
                            }
                        }
                        if (res.hobaku_result.achievement.accessory_stack != null)
                        {
                            foreach (trn.trn_AccessoryStack accessory_stack in res.hobaku_result.achievement.accessory_stack)
                            {
                                if (!accessory_stack.InsertDatabase())
                                {

                                    DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                                    return;
                                }
                                message += GoodsDatabase.GetMstGoodsStatus(accessory_stack.mst_accessory_id, GoodsType.Accessory).name + "を受け取った\n";
                            }
                        }
                        if (res.hobaku_result.achievement.weapon_stack != null)
                        {
                            foreach (trn.trn_WeaponStack weapon_stack in res.hobaku_result.achievement.weapon_stack)
                            {
                                if (!weapon_stack.InsertDatabase())
                                {
                                    DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                                    return;
                                }
                                message += GoodsDatabase.GetMstGoodsStatus(weapon_stack.mst_weapon_id, GoodsType.Weapon).name + "を受け取った\n";
                            }
                        }
                        if (res.hobaku_result.achievement.item_stack != null)
                        {
                            foreach (trn.trn_ItemStack item_stack in res.hobaku_result.achievement.item_stack)
                            {
                                // Items are written with UpsertDatabase, while every other stack
                                // uses InsertDatabase.
                                if (!item_stack.UpsertDatabase())
                                {
                                    DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                                    return;
                                }
                                message += GoodsDatabase.GetMstGoodsStatus(item_stack.mst_item_id, GoodsType.Item).name + "を受け取った\n";
                            }
                        }
                        if (res.hobaku_result.achievement.jewel_stack != null)
                        {
                            foreach (trn.trn_JewelStack jewel_stack in res.hobaku_result.achievement.jewel_stack)
                            {
                                if (!jewel_stack.InsertDatabase())
                                {
                                    DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                                    return;
                                }
                                message += SupplyDatabase.GetJewelMaster(jewel_stack.mst_jewel_id).name + "を受け取った\n";
                            }
                        }
                        if (res.hobaku_result.achievement.seed_stack != null)
                        {
                            foreach (trn.trn_SeedStack seed_stack in res.hobaku_result.achievement.seed_stack)
                            {
                                if (!seed_stack.InsertDatabase())
                                {
                                    DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                                    return;
                                }
                                message += SupplyDatabase.GetSeedMaster(seed_stack.mst_seed_id).name + "を受け取った\n";
                            }
                        }
                        if (res.hobaku_result.achievement.training_stone_stack != null)
                        {
                            foreach (trn.trn_TrainingStoneStack training_stone_stack in res.hobaku_result.achievement.training_stone_stack)
                            {
                                if (!training_stone_stack.InsertDatabase())
                                {
                                    DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.WriteError);
                                    return;
                                }
                                message += SupplyDatabase.GetTrainingStoneMaster(training_stone_stack.mst_training_stone_id).name + "を受け取った\n";
                            }
                        }
                    }
                    // Puts a blank line between any reward lines and the leaving text.
                    if (message.Length > 0)
                    {
                        message += "\n";
                    }
                    message += res.hobaku_result.name + "\nは去っていった";
                }

                 // 捕縛情報を削除
                captureCharacters[captureIndex++].DeleteDatabase();

                // 会話文
                messageText.text = res.hobaku_result.words;
                // Reached on both the join and leave paths, after the capture row has been deleted
                // and captureIndex advanced, so the next setCaptureData shows the following row.
                fukidashi.Hopping();

                // isTarget chooses the join or leave result in the animation, which shows the
                // built message; when the animation ends, CaptureCloseCallback shows the next row.
                animationPanel.setFadeout(isTarget, message, CaptureCloseCallback);
                return;
            }
        }

        // エラー
        DialogManager.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ConnectError);
    }

    /// <summary>
    /// Asks for confirmation first; only the yes answer reaches QuestionYesCallback, so answering
    /// no leaves the current row untouched.
    /// </summary>
    public void OnClick_Cancel()
    {
        DialogManager.instance.modalDialog.Question(
            "会話を行わずに別れます\nアイテム等は入手出来ません\n\nよろしいですか？", 
            "捕縛取り消し確認", 
            QuestionYesCallback);
    }

    /// <summary>
    /// Deletes and skips the current row without contacting the server, then shows the next one.
    /// When no rows remain, setCaptureData has already started the change to MyPage, and the panel
    /// reset is skipped.
    /// </summary>
    void QuestionYesCallback()
    {
        //決定
        AudioManager.instance.PlayYes();

        // 捕縛情報を削除
        captureCharacters[captureIndex++].DeleteDatabase();
        if (setCaptureData())
        {
            // パネルを閉じる
            selectPanel.SetActive(false);

            // ボタンレイアウト
            buttonLayout.SetActive(true);
            cancelButton.SetActive(true);
            // Turning the animation panel's object off and on again makes Unity run its OnDisable
            // and OnEnable again before the next character.
            animationPanel.gameObject.SetActive(false);
            animationPanel.gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// Completion callback given to animationPanel.setFadeout; it shows the next row and restores
    /// the choice buttons the same way QuestionYesCallback does.
    /// </summary>
    public void CaptureCloseCallback(int n)
    {
        if (setCaptureData())
        {
            // パネルを閉じる
            selectPanel.SetActive(false);

            // ボタンレイアウト
            buttonLayout.SetActive(true);
            cancelButton.SetActive(true);
            animationPanel.gameObject.SetActive(false);
            animationPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Every scene change in this class goes through GameManager with false as the second argument.
    /// </summary>
    public void ChangeScene(string sceneName)
    {
        GameManager.instance.ChangeScene(sceneName, false);
    }
}
