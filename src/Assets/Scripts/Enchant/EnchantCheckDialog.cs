/*
 * Confirms spending one jewel on a piece of equipment. Open stores the pair and fills the title,
 * count, frame and enchant slots. The Yes button posts an enchant grant request built from the
 * stored pair, so Open must run first. On status 2 the callback closes the dialog and shows a
 * failure message. Otherwise it updates whichever weapon, guard or accessory stack the response
 * carries and hands the equipment to the direct stage.
 */
using UnityEngine;

using UnityEngine.UI;

using send;
using response;

namespace Enchant
{
    public class EnchantCheckDialog : MonoBehaviour
    {
        public Text titleText;
        public Text numberText;
        public StrengtheningSelectItemFrame strengtheningSelectItemFrame;
        public EnchantParts[] enchantParts;

        [Header("Panel")]
        [SerializeField]
        private EnchantDirectStage directStage;
        public Dialog.ModalDialog modalDialog;

        private Equipment equipment;
        private Jewel jewel;

        // Use this for initialization
        void Start()
        {

        }

        public void OnClick_YesButton()
        {
            util.MonoSingleton<AudioManager>.instance.PlayYes();

            send_EnchantGrant data = new send_EnchantGrant(equipment,jewel.mst_jewel_id);
            util.MonoSingleton<HttpManager>.instance.Post<send_EnchantGrant>(URL.ENCHANT_GRANT, data, OnPostComplete);
        }
        private void OnPostComplete(string json)
        {
            response_EnchantGrant res;
            if (!util.ResponseHelper.CheckResponse(json, out res, modalDialog))
            {
                return;
            }

            // ジュエルスタック更新
            res.trn_jewel_stack.update[0].UpsertDatabase();

            //　附加失敗

            if (res.enchant_result.status == 2)
            {
                Close();
                modalDialog.Message("改良に失敗しました", "改良失敗",OnClose);
                return;
            }

            //　武具スタック更新

            if(res.trn_weapon_stack.update != null)
            {
                res.trn_weapon_stack.update[0].UpsertDatabase();
            }

            if(res.trn_guard_stack.update != null)
            {
                res.trn_guard_stack.update[0].UpsertDatabase();
            }
            if(res.trn_accessory_stack.update != null)
            {
                res.trn_accessory_stack.update[0].UpsertDatabase();
            }

            // Passes the equipment as stored at Open; EnchantConfirmDialog later reloads it from
            // GoodsDatabase.
            directStage.Open(equipment);

            Close();
        }
        private void OnClose(int n)
        {
            Debug.Log("ダイアログ閉じきった");
        }

        public void OnClick_NoButton()
        {
            util.MonoSingleton<AudioManager>.instance.PlayNo();
            Close();
        }

        public void Open(Equipment equipment,Jewel jewel)
        {
            this.equipment = equipment;
            this.jewel = jewel;

            titleText.text = jewel.name + " ×1個を使用します";
            numberText.text = "所持：　" + jewel.count + "個";

            strengtheningSelectItemFrame.SetInformation(equipment);
            CreateEnchantList();

            gameObject.SetActive(true);
        }
        public void Close()
        {
            gameObject.SetActive(false);
        }

        private void CreateEnchantList()
        {
            // Slot ids at or below zero hide their part. A positive id that is not in the lookup
            // shows the part without calling SetInformation on it. enchantParts needs at least as
            // many entries as ids.
            int[] ids  = equipment.GetEnchants;
            var enchantsById = GoodsDatabase.GetEnchants(ids);
            for (int i = 0; i < ids.Length; ++i)
            {
                int id = ids[i];
                enchantParts[i].gameObject.SetActive(id>0);
                if(id==0)continue;

                if (enchantsById.ContainsKey(id))
                {
                    enchantParts[i].SetInformation(enchantsById[id]);
                }
            }
        }
    }
}
