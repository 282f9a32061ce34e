/*
 * Displays one dungeon flag on the map with its name and difficulty. A locked flag is shown greyed
 * out; an open one shows a kouken gauge and an animated flag whose design follows the clear
 * status. BattleFieldMapDungeonPanel places and fills these flags and reads dungeon_id when one is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BattleField
{
    public class BattleFieldMapDungeonFlag : MonoBehaviour
    {
        [SerializeField, Header("Inspector")] Button button;
        [SerializeField] BattleFieldDungeonLevel dungeonLevel;
        [SerializeField] Text dungeonNameText;
        [SerializeField] Slider koukenGauge;
        [SerializeField] Image level;
        [SerializeField] GameObject flag;
        [SerializeField] FlagAnimation flagAnimation;
        [SerializeField] GameObject allow;

        /// <summary>
        /// Set by SetInformation and read by the dungeon panel to open the confirmation for this
        /// flag.
        /// </summary>
        public int dungeon_id;

        /// <summary>
        /// フラグ情報のセット
        /// </summary>
        /// <param name="dungeon"></param>
        /// <param name="isLock"></param>
        public void SetInformation(common.Dungeon dungeon, bool isLock = false)
        {
            //戦場ID
            dungeon_id = dungeon.id;

            //ラベル（戦場名）
            dungeonNameText.text = dungeon.name;

            //難易度
            dungeonLevel.SetInformation(dungeon.level);

            //ボタン
            button.interactable = !isLock;

            // Locked flags get no gauge value and no animation setup; only the colours, the flag's
            // visibility and the button state change.
            if (isLock)
            {
                //グレー表示にする
                Color color = def.GameSystem.COLOR_GREY_DOWN;
                dungeonNameText.color = color;
                level.color = color;

                //フラグ非表示
                flag.SetActive(false);
            }
            else
            {
                //交戦意欲ゲージの表示
                var koukenPointBase = util.MonoSingleton<GameManager>.instance.koukenPointBase;
                koukenGauge.value = koukenPointBase.GetDungeonPercent(dungeon.id);

                //戦場クリア状態を設定
                def.DungeonClearStatus status = koukenPointBase.GetDungeonClearStatus(dungeon.id);

                //フラグアニメーションの変更（旗のデザインを変更する
                flagAnimation.SetInformation((int)status, Random.Range(0.05f, 0.15f));

                //フラグアニメーションの再生
                AnimationStart();
            }
        }

        /// <summary>
        /// Restarts the animation each time the object is activated, which happens when the dungeon
        /// panel shows its flags again.
        /// </summary>
        public void OnEnable()
        {
            AnimationStart();
        }

        public void AnimationStart()
        {
            flagAnimation.AnimationStart();
        }

        public void AnimationEnd()
        {
            flagAnimation.AnimationEnd();
        }

        public void SetAllow(bool isShow)
        {
            allow.SetActive(isShow);
        }
    }
}
