/*
 * Plays the treatment result stage and then reports each character's outcome. Open fills the icons
 * and builds the result text from the server results. AnimationEnd closes the stage and shows that
 * text in a dialog. Closing the dialog calls TreatmentScene.Refresh to rebuild the list.
 */
using UnityEngine;
using UnityEngine.UI;
using def;
using response;
using util;
using Dialog;
using UnityEngine.Events;

namespace Treatment
{
    public class TreatmentDirectStage : MonoBehaviour
    {
        [Header("Sources")]
        [SerializeField]
        private Image[] DirectStageSprites;

        [SerializeField]
        [Header("Inspectors")]
        private GameObject directStagePanel;

        [SerializeField]
        private ClickCallback clickCallback;

        [SerializeField]
        private TreatmentScene script;

        private const float SKIP_VALID_TIME = 0.5f;
        private string resultMessage;
        /// <summary>
        /// Time of Start or of the latest Open; skip taps are measured from it.
        /// </summary>
        private float keepTime;

        void Start()
        {
            keepTime = UnityEngine.Time.time;
            clickCallback.SetCallback(OnClickSkip);
        }

        /// <summary>
        /// スキップ処理
        /// </summary>
        void OnClickSkip()
        {
            // Taps within 0.5 seconds are ignored: with Open at 10.0, a tap at 10.3 does nothing
            // and a tap at 10.6 ends the stage.
            if (UnityEngine.Time.time - keepTime < SKIP_VALID_TIME)
            {
                return;
            }
            AnimationEnd();
        }

        public void Open(abnormal_result[] abnormalResult)
        {
            //グレーのテクスチャがないので透明化で代用
            for (int i = 0; i < DirectStageSprites.Length; ++i)
            {
                // All icons are hidden first, so slots beyond the number of results stay empty.
                DirectStageSprites[i].enabled = false;
            }

            int iconIndex = 0;
            resultMessage = "以下の志士に治療を行いました\n\n<size=26>";
            foreach (var result in abnormalResult)
            {
                common.Character data = CharacterDatabase.GetCharacterData(long.Parse(result.id));
                // Icons are filled in result order, one per result.
                DirectStageSprites[iconIndex].enabled = true;
                DirectStageSprites[iconIndex++].sprite = AssetBundleKeeper.GetCharaIcon(data);

                // Status "1" is success. Otherwise dead_flg "2" or "3" adds a colored severity
                // label, and other values add none.
                if (result.status == "1")
                {
                    resultMessage += "<color=#9090F0FF>成功</color> ";
                }
                else
                {
                    string deadMsg = string.Empty;
                    switch (result.dead_flg)
                    {
                        case "2":
                            deadMsg = "(<color=#EA7700FF>重傷</color>)";
                            break;
                        case "3":
                            deadMsg = "(<color=#F50000FF>重篤</color>)";
                            break;
                        default:
                            break;
                    }
                    resultMessage += "<color=#FF0000FF>失敗" + deadMsg + "</color> ";
                }
                // Each line holds the rarity enum name, the level and the name, inside the size
                // tag opened above and closed after the loop.
                resultMessage += ((Rarity)data.rare).ToString() + "　　";
                resultMessage += "Lv." + data.level + "　　";
                resultMessage += data.name + "\n";
            }
            resultMessage += "</size>";

            // Resets the skip timer so skips are measured from the start of this stage.
            keepTime = UnityEngine.Time.time;
            directStagePanel.SetActive(true);
        }

        public void Close()
        {
            directStagePanel.SetActive(false);
        }

        public void AnimationEnd()
        {
            Close();
            // closeDialog runs when the dialog closes and calls Refresh on the scene, which clears
            // its selection.
            util.MonoSingleton<DialogManager>.instance.modalDialog.Message(resultMessage, "治療結果", closeDialog);
        }

        void closeDialog(int i)
        {
            script.Refresh();
        }

    }
}
