/*
 * Lets the player pick a seed for the character in GameManager.selectBaseCharacter, confirms with
 * a dialog, posts the devotion request and shows the outcome. SetSeedNumText must run first,
 * because the click handler indexes seedList by the button's index; the chosen index is kept in a
 * field between the dialog and its callback. On success the panel records the stats from before
 * devotion, writes the server's updates into the local database, fills ResultText and the
 * highlight colours, hands a character to DevotionDirectStage and activates it, then hides itself.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Devotion
{
    public class SelectDevotionSeedPanel : MonoBehaviour
    {

        [SerializeField]
        DevotionDirectStage DevotionDirectStage;

        /// <summary>
        /// Seven stat labels in the order str, vit, dex, pie, agi, int, luk, matched by index in
        /// DevotionCallback.
        /// </summary>
        [SerializeField]
        Text[] textParams;

        /// <summary>
        /// 精進結果表示テキスト.
        /// </summary>
        [SerializeField]
        Text ResultText;

        [SerializeField]
        public Transform context;

        [Header("Prefab"), SerializeField]
        public SeedButton seedButton;

        List<Seed> seedList;

        /// <summary>
        /// Position in seedList of the seed chosen in OnClick_SeedButton, read again by
        /// QuestionYesCallback.
        /// </summary>
        int index;

        /// <summary>
        /// Stats from before devotion, stored as strings and parsed back to int for the
        /// comparisons.
        /// </summary>
        string last_str;
        string last_vit;
        string last_dex;
        string last_pie;
        string last_agi;
        string last_int;
        string last_luk;

        // Use this for initialization
        void Start()
        {

        }

        public void SetSeedNumText(List<Seed> seedList)
        {
            context.DestroyChildren();
            this.seedList = seedList;
            int i = 0;
            foreach (Seed s in seedList)
            {
                SeedButton seedBtn = context.InstantiateChild(seedButton.gameObject)
                            .GetComponent<SeedButton>();
                seedBtn.setInformation(i++, s);
            }
        }

        public void OnClick_SeedButton(SeedButton btn)
        {
            index = btn.index;
            // The body wraps description and success rate in a <size=24> rich-text block, e.g.
            // success_percent 30 shows 成功確率30％.
            var body = seedList[index].name + "を使用します" + "\n\n" + "<size=24>";
            body += seedList[index].description + "\n";
            body += "成功確率" + seedList[index].success_percent + "％\n";
            body += "</size>" + "\n\n" + "よろしいですか？";
            util.MonoSingleton<DialogManager>.instance.modalDialog.Question(
                body, "精進確認",
                QuestionYesCallback
            );
        }

        public void QuestionYesCallback()
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            // Only a seed with a positive count is sent; zero or less shows a not-enough message
            // and sends nothing.
            if (seedList[index].count > 0)
            {
                send.send_Devotion param = new send.send_Devotion(
                    util.MonoSingleton<GameManager>.instance.selectBaseCharacter,
                    seedList[index].id);

                util.MonoSingleton<HttpManager>.instance.Post<send.send_Devotion>(URL.DEVOTION_DEVOTE, param,
                    DevotionCallback);
            }
            else
            {
                util.MonoSingleton<DialogManager>.instance.modalDialog.Message(seedList[index].name + "が足りません" + System.Environment.NewLine + "精進できません");
            }
        }

        private void DevotionCallback(string json)
        {
            Debug.Log(json);

            // A null or empty response skips all processing but still hides the panel at the end.
            if (!string.IsNullOrEmpty(json))
            {
                response.response_Devotion rsp;
                if (!util.ResponseHelper.CheckResponse(json, out rsp, util.MonoSingleton<DialogManager>.instance.modalDialog, updateOfflineCode: false))
                {
                    // A failed check returns before the final SetActive(false), so the panel stays
                    // open.
                    return;
                }

                if (json.IndexOf("\"devotion_result\"") >= 0)
                {

                    //-------- テキストパラメータの色を白に設定 --------.
                    foreach (Text text in textParams)
                    {
                        text.color = Color.white;
                    }

                    // Reads the stored status before UpdateDatabase writes the new values below;
                    // reading it afterwards would give zero differences.
                    common.Character characterBefore
                        = new common.Character(CharacterDatabase.GetStatus(util.MonoSingleton<GameManager>.instance.selectBaseCharacter));
                    //精進前ステータス.
                    last_str = characterBefore.str.ToString();
                    last_dex = characterBefore.dex.ToString();
                    last_vit = characterBefore.vit.ToString();
                    last_pie = characterBefore.pie.ToString();
                    last_int = characterBefore.@int.ToString();
                    last_agi = characterBefore.agi.ToString();
                    last_luk = characterBefore.luk.ToString();

                    //パラメータ上昇.
                    if (rsp.devotion_result.status == "1")
                    {
                        common.Character characterAfter = new common.Character();
                        // Builds the displayed character from the server's updated row plus its
                        // master data.
                        characterAfter.Parse(rsp.trn_character_stack.update
                            , CharacterDatabase.GetMstCharacterData(rsp.trn_character_stack.update.mst_character_id));
                        this.DevotionDirectStage.character = characterAfter;
                        rsp.trn_seed_stack.update.UpsertDatabase();

                        //スタッツを更新
                        trn.trn_CharacterStack character = rsp.trn_character_stack.update;
                        // The comparisons below use this response row, not the database, against
                        // the saved strings.
                        character.UpdateDatabase();

                        // ステータスパネルを開いて
                        this.DevotionDirectStage.gameObject.SetActive(true);

                        string text = string.Empty;
                        // Each raised stat appends one line and turns its label yellow; e.g. str
                        // 12 before and 15 after appends 撃剣が3上がりました！ and colours textParams[0].
                        if (int.Parse(this.last_str) < character.str)
                        {
                            text += "撃剣が" + (character.str - int.Parse(last_str)).ToString() + "上がりました！\n";
                            textParams[0].color = Color.yellow;
                        }

                        if (int.Parse(last_vit) < character.vit)
                        {
                            text += "防御が" + (character.vit - int.Parse(last_vit)).ToString() + "上がりました！\n";
                            textParams[1].color = Color.yellow;
                        }

                        if (int.Parse(last_dex) < character.dex)
                        {
                            text += "銃術が" + (character.dex - int.Parse(last_dex)).ToString() + "上がりました！\n";
                            textParams[2].color = Color.yellow;
                        }

                        if (int.Parse(last_pie) < character.pie)
                        {
                            text += "医術が" + (character.pie - int.Parse(last_pie)).ToString() + "上がりました！\n";
                            textParams[3].color = Color.yellow;
                        }

                        if (int.Parse(last_agi) < character.agi)
                        {
                            text += "俊敏が" + (character.agi - int.Parse(last_agi)).ToString() + "上がりました！\n";
                            textParams[4].color = Color.yellow;
                        }

                        if (int.Parse(last_int) < character.@int)
                        {
                            text += "学識が" + (character.@int - int.Parse(last_int)).ToString() + "上がりました！\n";
                            textParams[5].color = Color.yellow;
                        }

                        if (int.Parse(last_luk) < character.luk)
                        {
                            text += "命運が" + (character.luk - int.Parse(last_luk)).ToString() + "上がりました！\n";
                            textParams[6].color = Color.yellow;
                        }

                        ResultText.text = text;
                    }
                    else if (rsp.devotion_result.status == "2")  // パラメータ変化なし
                    {

                        // With no change the stage shows the character as it was before devotion,
                        // and only the seed stack is written.
                        this.DevotionDirectStage.character = characterBefore;
                        rsp.trn_seed_stack.update.UpsertDatabase();

                        // ステータスパネルを開いて
                        this.DevotionDirectStage.gameObject.SetActive(true);
                        ResultText.text = "パラメータは上がりませんでした…";
                    }
                    else // 想定外のレスポンス
                    {
                        util.MonoSingleton<DialogManager>.instance.modalDialog.ErrorMessage(Dialog.ErrorType.ReadError);
                    }
                }
            }

            // Runs after every path except a failed response check.
            this.gameObject.SetActive(false);
        }
    }
}
