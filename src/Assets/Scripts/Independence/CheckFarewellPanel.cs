/*
 * Shows the rewards of a farewell and writes the added records into the local database. Open lists
 * the coin gain first, then each added character, weapon, guard and accessory, inserting each
 * record before listing it. Close hides the panel and calls FarewellScene.Refresh, so the scene
 * clears its selection and rebuilds its list.
 */
using UnityEngine;
using UnityEngine.UI;
using response;

public class CheckFarewellPanel : MonoBehaviour
{

    public RectTransform farewellList;
    public CheckFarewell checkFarewellPrefab;

    public FarewellScene farewellScene;

    // Use this for initialization
    void Start()
    {

    }

    public void Open(response.response_Independence rsp, long addGameCoin)
    {
        this.gameObject.SetActive(true);

        farewellList.DestroyChildren();
        // The coin gain is cast to int before ToCommaFormat; it is the difference FarewellScene
        // computed from the coin totals before and after the request.
        CreateCheckFarewell("銭貨 : " + ((int)addGameCoin).ToCommaFormat() + "枚");

        //-------- 志士 --------.
        if (rsp.trn_character_stack != null && rsp.trn_character_stack.add != null
            && rsp.trn_character_stack.add.Length > 0)
        {
            //-------- マイ武将を追加 --------.
            for (int i = 0; i < rsp.trn_character_stack.add.Length; i++)
            {
                rsp.trn_character_stack.add[i].InsertDatabase();
                CreateCheckFarewell(rsp.trn_character_stack.add[i].name);
            }
            // Player units are inserted only inside the character branch, so they are written only
            // when at least one character was added.
            TrnManager.Insert<trn.trn_PlayerUnit>(rsp.trn_player_unit.add);
        }

        //-------- 武器 --------.
        if (rsp.trn_weapon_stack != null && rsp.trn_weapon_stack.add != null
            && rsp.trn_weapon_stack.add.Length > 0)
        {
            for (int i = 0; i < rsp.trn_weapon_stack.add.Length; i++)
            {
                rsp.trn_weapon_stack.add[i].InsertDatabase();
                // Equipment rows show the name looked up from GoodsDatabase by id and goods type,
                // not a name from the response.
                CreateCheckFarewell(GoodsDatabase.GetEquipment(rsp.trn_weapon_stack.add[i].ID, def.GoodsType.Weapon).Name);
            }
        }

        //-------- 防具 --------.
        if (rsp.trn_guard_stack != null && rsp.trn_guard_stack.add != null
            && rsp.trn_guard_stack.add.Length > 0)
        {
            for (int i = 0; i < rsp.trn_guard_stack.add.Length; i++)
            {
                rsp.trn_guard_stack.add[i].InsertDatabase();
                CreateCheckFarewell(GoodsDatabase.GetEquipment(rsp.trn_guard_stack.add[i].ID, def.GoodsType.Guard).Name);
            }
        }

        //-------- 装飾品 --------.
        if (rsp.trn_accessory_stack != null && rsp.trn_accessory_stack.add != null
            && rsp.trn_accessory_stack.add.Length > 0)
        {
            for (int i = 0; i < rsp.trn_accessory_stack.add.Length; i++)
            {
                rsp.trn_accessory_stack.add[i].InsertDatabase();
                CreateCheckFarewell(GoodsDatabase.GetEquipment(rsp.trn_accessory_stack.add[i].ID, def.GoodsType.Accessory).Name);
            }
        }
    }

    private void CreateCheckFarewell(string message)
    {
        CheckFarewell cf = farewellList.InstantiateChild(checkFarewellPrefab.gameObject)
            .GetComponent<CheckFarewell>();
        cf.SetInformation(message);
    }

    public void Close()
    {
        this.gameObject.SetActive(false);
        // Refresh clears the scene's selection and rebuilds its character list from the database.
        farewellScene.Refresh();
    }

    public void OnClick_ReturnButton()
    {
        util.MonoSingleton<AudioManager>.instance.PlayReturn();
        this.Close();
    }
}
