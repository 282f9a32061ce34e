/*
 * Shows a navigator character portrait with a speech bubble whose line is chosen from master data
 * by place and game state. Each SetInformation variant fills the navigator id, character id, asset
 * bundle id and name. It then asks for the portrait sprite, picks a line with RefreshFukidashi and
 * hides the bubble with Reset, in that order. When the sprite arrives, OnCompleteGetAB slides the
 * portrait in and, if a line was picked, fades the bubble up; at full opacity RefreshFukidashi
 * runs again. Tapping the bubble swaps in a random line from a list built once per character and
 * makes the bubble hop.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace common
{
    public class Navigator : MonoBehaviour
    {
        public def.NavigatorPlace navigatorPlace;

        public Image charaPort;
        public Image fukidashi;
        public Image charaNamePlate;
        public Text charaName;
        public Text message;

        public NavigatorFukidashiContainer navigatorFukidashiContainer;

        public Expander expander;
        public Floater floater;

        [Header("Prefabs")]
        public AssetBundleGetter assetBundleGetter;

        #region private variable
        /// <summary>
        /// Read in Awake before any tween moves the portrait, so every slide-in starts from the
        /// same offset and ends at the same rest X.
        /// </summary>
        float charaPortX; //キャラポートのX運動のデフォルト値

        /// <summary>
        /// Key for the talk history in RefreshFukidashi and for the same-character early returns;
        /// the navigator-only setups fill it from the parsed image value.
        /// </summary>
        int mst_character_id;
        int mst_navigator_id;

        int asset_bundle_id;
        string character_name; //キャラクター名
        
        /// <summary>
        /// Only read by the Present condition, which needs it above zero.
        /// </summary>
        int notRead; // 未読プレゼント
        /// <summary>
        /// True once CreateRandomWords has loaded the tap list; cleared when a different character
        /// is set, so that character's list is loaded on the next tap.
        /// </summary>
        bool isClickFukidashi; // ランダムな会話をしたかどうか

        int randomWordsIndex; // ランダムワードリストのインデックス

        List<string> randomWords = new List<string>();
        #endregion private variable

        #region initialize
        void Awake()
        {
            charaPortX = this.charaPort.transform.localPosition.x;
            // Portrait, bubble and name plate stay hidden until OnCompleteGetAB has a sprite to
            // show.
            charaPort.enabled = false;
            fukidashi.enabled = false;
            charaNamePlate.enabled = false;
        }
        void OnDisable()
        {
            // Stops iTween animations on this object and its children, so no OnCompleteChara or
            // OnUpdateFukidashi callback arrives while disabled, then frees assets no longer
            // referenced.
            iTween.Stop(this.gameObject, true);
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Sets up a fixed navigator for the current place. Places other than the four listed keep
        /// the previous navigator id. The master record's image field must parse as an integer, or
        /// int.Parse throws. That number becomes both the character id and the asset bundle id, and
        /// the portrait comes from the chara_navi bundle type.
        /// </summary>
        public void SetInformation()
        {
            switch (this.navigatorPlace)
            {
                case def.NavigatorPlace.GachaShop:
                    this.mst_navigator_id = 10101;
                    break;
                case def.NavigatorPlace.Shop:
                    this.mst_navigator_id = 10301;
                    break;
                case def.NavigatorPlace.Temple:
                    this.mst_navigator_id = 10201;
                    break;
                case def.NavigatorPlace.Quest:
                    this.mst_navigator_id = 10001;
                    break;
            }
            mst.mst_Navigator mstNavigator = NavigatorDatabase.GetMstNavigator(this.mst_navigator_id);
            this.character_name = mstNavigator.name;
            this.mst_character_id = this.asset_bundle_id = int.Parse(mstNavigator.image);
            this.SetCharacter(def.AssetBundleType.chara_navi);
            this.RefreshFukidashi();
            this.Reset();
        }

        /// <summary>
        /// Makes the character leader of the selected party before anything else, so the leader is
        /// updated even when the character is unchanged.
        /// </summary>
        public void SetInformation(mst.mst_Character character, int notRead = -1)
        {
            this.notRead = notRead;

            NavigatorDatabase.ChangePartyLeader(character.id, GameManager.instance.selectPartyID);

            /*NOTICE 早期リターン対応 */
            if (character.id == this.mst_character_id)
            {
                // Same character: the portrait is already loaded, so no asset callback will clear
                // the wait state. It is cleared here instead, either the scene-change busy flag or
                // the wait dialog, and only a new line is picked.
                RefreshFukidashi();
                if (GameManager.instance.isChangeSceneBusy == true) GameManager.instance.isChangeSceneBusy = false;
                else DialogManager.instance.waitDialog.Close();
                return;
            }
            this.mst_character_id = character.id;
            this.mst_navigator_id = character.navi_id;
            this.asset_bundle_id = character.asset_bundle_id;
            this.character_name = character.name;
            this.isClickFukidashi = false;
            this.SetCharacter(def.AssetBundleType.chara_port);
            this.RefreshFukidashi();
            this.Reset();
        }

        /// <summary>
        /// Works like the character setup, but switches the place to Party and leaves the party
        /// leader and unread count alone. On the same character it only refreshes the line, without
        /// touching the wait state.
        /// </summary>
        public void SetInformationByParty(mst.mst_Character character)
        {
            this.navigatorPlace = def.NavigatorPlace.Party;

            /*NOTICE 早期リターン対応 */
            if (character.id == this.mst_character_id)
            {
                RefreshFukidashi();
                return;
            }
            this.mst_character_id = character.id;
            this.mst_navigator_id = character.navi_id;
            this.asset_bundle_id = character.asset_bundle_id;
            this.character_name = character.name;
            this.isClickFukidashi = false;
            this.SetCharacter(def.AssetBundleType.chara_port);
            this.RefreshFukidashi();
            this.Reset();
        }

        /// <summary>
        /// Always uses the same navigator id as the Quest place, whatever navigatorPlace is; lines
        /// are still filtered by the current place.
        /// </summary>
        public void SetInformationByBeginner()
        {
            this.mst_navigator_id = 10001;
            mst.mst_Navigator mstNavigator = NavigatorDatabase.GetMstNavigator(this.mst_navigator_id);
            this.character_name = mstNavigator.name;
            this.mst_character_id = this.asset_bundle_id = int.Parse(mstNavigator.image);
            this.SetCharacter(def.AssetBundleType.chara_navi);
            this.RefreshFukidashi();
            this.Reset();
        }

        /// <summary>
        /// Sets alpha 0 on bubble, plate, name and message and stops expander and floater, but
        /// leaves the texts in place. OnCompleteGetAB later checks message.text to decide whether
        /// to fade the bubble back in. The message keeps the RGB that RefreshFukidashi uses.
        /// </summary>
        void Reset()
        {
            this.expander.enabled = false;
            this.floater.enabled = false;
            this.fukidashi.color = def.GameSystem.COLOR_TRANSPARENCY;
            this.charaNamePlate.color = def.GameSystem.COLOR_TRANSPARENCY;
            this.charaName.color = def.GameSystem.COLOR_TRANSPARENCY;
            this.message.color = new Color(0.2431372549019608f, 0.2235294117647059f, 0.2862745098039216f, 0f);
        }

        void SetCharacter(def.AssetBundleType abType)
        {
            // A fresh getter is instantiated for each request; it hands the loaded object to
            // OnCompleteGetAB.
            AssetBundleGetter getter = Instantiate(this.assetBundleGetter);
            getter.Setup(abType, this.asset_bundle_id.ToString(), OnCompleteGetAB);
        }

        void OnCompleteGetAB(UnityEngine.Object o)
        {
            // The wait state is cleared before the null checks, so a failed load still ends the
            // busy flag or closes the wait dialog.
            if (GameManager.instance.isChangeSceneBusy == true) GameManager.instance.isChangeSceneBusy = false;
            else DialogManager.instance.waitDialog.Close();

            if (o == null) return;
            // The portrait image can be gone if the navigator was destroyed while the load was
            // running.
            if (this.charaPort == null) return;

            // A loaded object that is not a Sprite leaves the image with no sprite.
            this.charaPort.sprite = o as Sprite;
            this.charaPort.enabled = true;

            // Starts the portrait 500 local units left of its rest X and eases it back over 0.28
            // seconds. OnCompleteChara then turns on the expander and floater, so their motion
            // begins only after the slide.
            Hashtable args = iTween.Hash("x", charaPortX - 500f,
                                            "time", 0.28f,
                                            "islocal", true,
                                            "easetype", iTween.EaseType.easeOutQuad,
                                            "oncompletetarget", this.gameObject,
                                            "oncomplete", "OnCompleteChara");

            iTween.MoveFrom(this.charaPort.gameObject, args);

            // No line was picked, so the bubble and name plate stay hidden.
            if (string.IsNullOrEmpty(this.message.text)) return;

            this.fukidashi.enabled = true;
            this.charaNamePlate.enabled = true;
            // Fades bubble and plate alpha from 0 to 1 over 0.32 seconds through
            // OnUpdateFukidashi.
            args = iTween.Hash("from", 0f,
                            "to", 1f,
                            "time", 0.32f,
                            "onupdate", "OnUpdateFukidashi");
            iTween.ValueTo(this.gameObject, args);
        }

        void OnCompleteChara()
        {
            this.expander.enabled = true;
            this.floater.enabled = true;
        }

        void OnUpdateFukidashi(float value)
        {
            // Only the bubble and plate follow the tween; name and message colors are set by
            // RefreshFukidashi.
            this.fukidashi.color = new Color(1f, 1f, 1f, value);
            this.charaNamePlate.color = new Color(1f, 1f, 1f, value);

            // ブーブー文言を実行するのは、アニメーションを再生し終わってから
            if (value == 1f) RefreshFukidashi();
        }

        /// <summary>
        /// Picks the line to show. A candidate needs a content type listed for this place in
        /// NavigatorData.termsDict and must pass CheckTerms. When its priority is above 1, it must
        /// also be under its talk limit. Once one line is accepted, the first later line of lower
        /// priority ends the scan, so only the first accepted priority competes. Example:
        /// priorities 5, 5, 3 with both 5s passing give two candidates and the 3 is never checked;
        /// if neither 5 passes, the 3 can still be taken. One candidate is chosen at random.
        /// </summary>
        void RefreshFukidashi()
        {
            mst.mst_NavigatorWords[] datas = NavigatorDatabase.GetNavigatorWords(this.mst_navigator_id, this.navigatorPlace);
            local.local_navigator_talk[] talks = NavigatorDatabase.GetNavigatorTalk(this.mst_character_id);
            // Its starting value never triggers the break, which also needs an accepted line;
            // after that it holds the accepted priority.
            int max_priority = 100;
            def.NavigatorContent[] contents = def.NavigatorData.termsDict[this.navigatorPlace];

            // Three parallel lists: index i in each belongs to the same candidate, so the random
            // index reads the line, its party index and its dungeon name together.
            List<mst.mst_NavigatorWords> useList = new List<mst.mst_NavigatorWords>();
            List<int> useListPartyIndex = new List<int>();
            List<string> useListDungeon = new List<string>();

            // プライオリティ順にループ
            for (int i = 0; i < datas.Length; i++)
            {
                mst.mst_NavigatorWords mnw = datas[i];

                // セリフを使用可能かチェック
                if (Array.IndexOf(contents, (def.NavigatorContent)mnw.content) < 0) continue;

                // 値が下がったら、そこでストップする
                if (mnw.priority < max_priority && useList.Count > 0) break;

                // 回数制限がかかっているかチェック
                if (mnw.priority > 1 && this.IsRecorderCount(mnw, talks)) continue;

                int partyIndex;
                string dungeonName;
                if (this.CheckTerms(mnw, out partyIndex, out dungeonName))
                {
                    useList.Add(mnw);
                    useListPartyIndex.Add(partyIndex);
                    useListDungeon.Add(dungeonName);
                    max_priority = mnw.priority;
                }
            }

            // 使用可能なリストがなければ終了
            if (useList.Count == 0)
            {
                // Nothing qualifies: texts are cleared and the bubble hidden, and the empty
                // message also keeps OnCompleteGetAB from fading the bubble in.
                this.charaName.text = string.Empty;
                this.message.text = string.Empty;
                this.fukidashi.color = def.GameSystem.COLOR_TRANSPARENCY;
                this.charaNamePlate.color = def.GameSystem.COLOR_TRANSPARENCY;
                return;
            }

            // ランダムにリストを文言を選択する
            int selectedIndex = UnityEngine.Random.Range(0, useList.Count);
            mst.mst_NavigatorWords selectedWords = useList[selectedIndex];

            // 会話
            NavigatorDatabase.Talk(selectedWords.id, this.mst_character_id);

            // Name and message become visible here whatever the bubble fade has reached.
            this.charaName.text = this.character_name;
            this.message.text = ToReplace(selectedWords.words, useListPartyIndex[selectedIndex], useListDungeon[selectedIndex]);

            // Same RGB as in Reset, now opaque.
            this.message.color = new Color(0.2431372549019608f, 0.2235294117647059f, 0.2862745098039216f, 1f);
            this.charaName.color = def.GameSystem.COLOR_NORMAL;
            this.fukidashi.color = def.GameSystem.COLOR_NORMAL;
            this.charaNamePlate.color = def.GameSystem.COLOR_NORMAL;
        }
        
        /// <summary>
        /// True when the talk history has a record for this line whose count has reached the line's
        /// limit. Example: limit 3 with 3 recorded talks is limited, 2 is not. A line with no
        /// record is never limited.
        /// </summary>
        bool IsRecorderCount(mst.mst_NavigatorWords mnw, local.local_navigator_talk[] talks)
        {
            for (int i = 0; i < talks.Length; i++)
            {
                if (talks[i].id == mnw.id) return (talks[i].recorder_count >= mnw.recorder_count);
            }
            return false;
        }
        #endregion initialize

        // FUKI 吹き出しがタッチされたときに呼び出されるメソッド
        public void OnClickFukidashi()
        {
            // スタート画面の時はreturn
            if (GameManager.instance.currentSubScene == "Start") return;

            //リストを作成 初回のみ作成を行う
            this.CreateRandomWords();

            // リストのランダムなインデックスを1つだけ取りだす
            this.randomWordsIndex = UnityEngine.Random.Range(0, this.randomWords.Count);
            string word = this.randomWords[this.randomWordsIndex];
            // Tap words pass no party or dungeon data, so those tags get party index -1 and an
            // empty dungeon name.
            this.message.text = ToReplace(word);

            // 吹き出しの揺れを実行する
            this.navigatorFukidashiContainer.Hopping();
        }

        // FUKI ランダムなワードのリストを作成する
        private void CreateRandomWords()
        {
            // Loads only on the first tap for the current character; later taps reuse the list.
            if (this.isClickFukidashi == true) { return; }
            this.isClickFukidashi = true;
            this.randomWords = NavigatorDatabase.GetNavigatorRandomWords(this.mst_navigator_id, this.navigatorPlace);
        }

        /// <summary>
        /// Tests the game state named by the line's content type. partyIndex and dungeonName start
        /// at -1 and empty, and only the return, abnormal-member and party-status cases set them
        /// for ToReplace. Continuation and content values not listed end at the final false.
        /// </summary>
        bool CheckTerms(mst.mst_NavigatorWords mnw, out int partyIndex, out string dungeonName)
        {
            long partyID = GameManager.instance.selectPartyID;
            partyIndex = -1;
            dungeonName = string.Empty;

            switch (mnw.content)
            {
                case (int)def.NavigatorContent.Normal:
                    return true;

                case (int)def.NavigatorContent.ReturnSingle:
                case (int)def.NavigatorContent.ReturnMulti:
                    // ReturnSingle needs exactly one returning party and passes its index;
                    // ReturnMulti needs more than one and keeps -1. Example: indexes {2} pass
                    // ReturnSingle with partyIndex 2 and fail ReturnMulti.
                    int[] returnIndexes = NavigatorDatabase.GetReturnPartyIndexes();
                    if (returnIndexes.Length == 0) return false;
                    else if (mnw.content == (int)def.NavigatorContent.ReturnSingle && returnIndexes.Length == 1)
                    {
                        partyIndex = returnIndexes[0];
                        return true;
                    }
                    else if (mnw.content == (int)def.NavigatorContent.ReturnMulti && returnIndexes.Length > 1)
                        return true;
                    else
                        return false;

                case (int)def.NavigatorContent.AbnormalMember:
                    partyIndex = NavigatorDatabase.GetAbnormalPartyIndex();
                    return (partyIndex >= 0);

                case (int)def.NavigatorContent.Present:
                    // Fails at zero and at the default -1 of SetInformation.
                    return (this.notRead > 0);

                case (int)def.NavigatorContent.Comeback:
                    // Passes once returnDays reaches 30.
                    return (GameManager.instance.returnDays >= 30d);

                case (int)def.NavigatorContent.Continuation:
                    break;

                case (int)def.NavigatorContent.PartyMember:
                    return NavigatorDatabase.IsPartyMember(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.NotPartyMemberCharacterStack:
                    return NavigatorDatabase.IsNotPartyMemberCharacterStack(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.NotCharacterStack:
                    return NavigatorDatabase.IsNotCharacterStack(mnw.target_mst_id);

                case (int)def.NavigatorContent.WordsMe:
                    return NavigatorDatabase.IsWordsMe(mnw.target_mst_id, this.mst_character_id);

                case (int)def.NavigatorContent.WordsOther:
                    return NavigatorDatabase.IsWordsOther(mnw.target_mst_id, this.mst_character_id);

                case (int)def.NavigatorContent.NaviSkill:
                    return NavigatorDatabase.IsNaviSkill(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.NotNaviSkill:
                    return !NavigatorDatabase.IsNaviSkill(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.QuestClear:
                    return MenuManager.instance.IsQuestClear;

                case (int)def.NavigatorContent.NaviEquipment:
                    return NavigatorDatabase.IsNaviEquipment(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.NotStack:
                    return !NavigatorDatabase.IsEquipmentStack(mnw.target_mst_id);

                case (int)def.NavigatorContent.NaviNotEquipmentNotStack:
                    return NavigatorDatabase.IsNaviNotEquipmentButStack(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.NaviNotEquipmentOtherEquipment:
                    return NavigatorDatabase.IsNaviNotEquipmentOtherEquipment(mnw.target_mst_id, partyID);


                // Training lines pass with no state check.
                case (int)def.NavigatorContent.EquipmentTraining:
                    return true;

                case (int)def.NavigatorContent.EquipmentTrainingMax:
                    return true;

                case (int)def.NavigatorContent.NaviDeadFlg:
                    return NavigatorDatabase.IsLeaderDeadFlg(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.NaviLevelLess:
                    return !NavigatorDatabase.IsNaviLevelMore(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.NaviLevelMore:
                    return NavigatorDatabase.IsNaviLevelMore(partyID, mnw.target_mst_id);

                case (int)def.NavigatorContent.PartyWait:
                    // The party-status cases also output the dungeon name used by the dungeonname
                    // tag.
                    return NavigatorDatabase.IsPartyStatus(partyID, Party.Status.Wait, out dungeonName);

                case (int)def.NavigatorContent.PartyDungeon:
                    return NavigatorDatabase.IsPartyStatus(partyID, Party.Status.Dungeon, out dungeonName);

                case (int)def.NavigatorContent.PartyReturn:
                    return NavigatorDatabase.IsPartyStatus(partyID, Party.Status.Return, out dungeonName);

                case (int)def.NavigatorContent.Period:
                    return GameManager.instance.IsInPeriod(mnw.Start_datetime, mnw.End_datetime);

                case (int)def.NavigatorContent.FirstLogin:
                    // Compares, as text, the last login reformatted as year-month-day with the
                    // stored account creation value; DateTime.Parse throws if the last login can't
                    // be parsed.
                    return (DateTime.Parse(PlayerPrefsHelper.LastLoginDatetime).ToString("yyyy-MM-dd") == PlayerPrefsHelper.CreateAccountDatetime);

                case (int)def.NavigatorContent.Birthday:
                    return NavigatorDatabase.IsBirthday();
            }
            return false;
        }

        /// <summary>
        /// Fills the tags one after another, each everywhere it occurs; tags that are absent leave
        /// the text unchanged. Today's date uses unpadded month and day, so March 5 becomes 3月5日.
        /// </summary>
        string ToReplace(string message, int partyIndex = -1, string dungeonName = "")
        {
            // 今日の日付
            DateTime dt = DateTime.Today;
            message = message.Replace("<today>", string.Format("{0}月{1}日", dt.Month, dt.Day));

            // ユーザー名
            message = message.Replace("<username>", MenuManager.instance.GetUserName());

            // 改行
            message = message.Replace("<br>", "\n");

            // パーティ名
            message = message.Replace("<partyindex>", def.defParty.GetPartyName(partyIndex));

            // フィールド名
            message = message.Replace("<dungeonname>", dungeonName);

            return message;
        }
    }
}
