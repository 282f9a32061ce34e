/*
 * Fills a character's status panel. setParameter writes the name, rarity sprite, level, next exp
 * and eight stats in one pass. It also starts an asset-bundle load, and the callback
 * OnCompleteGetAB shows the portrait when that load completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusPanel : MonoBehaviour
{
    [SerializeField]
    private Image imgCharacter;
    [SerializeField]
    private Text textCharacter;
    [SerializeField]
    private Image imgRarityCharacter;
    [SerializeField]
    private Text[] textParameter;
    [SerializeField]
    private Sprite[] spriteRarityCharacter;

    [SerializeField]
    public AssetBundleGetter assetBundleGetter;

    private int mst_character_id;

    public void setParameter(common.Character c)
    {
        mst_character_id = c.mst_character_id;

        // A new getter copy is made on each call. The portrait appears only when OnCompleteGetAB
        // receives a non-null object.
        var getter = Instantiate(assetBundleGetter);
        getter.Setup(def.AssetBundleType.chara_port, c.asset_bundle_id.ToString(), OnCompleteGetAB);
        textCharacter.text = c.name;
        // Rarity is one-based: rare 1 uses the first sprite, so rare must run from 1 to the array
        // length.
        imgRarityCharacter.sprite = spriteRarityCharacter[c.rare - 1];
        textParameter[0].text = c.level.ToString();
        textParameter[1].text = c.NextExp;
        textParameter[2].text = ExtensionNumber.ToCommaFormat(c.hp);
        textParameter[3].text = ExtensionNumber.ToCommaFormat(c.str);
        textParameter[4].text = ExtensionNumber.ToCommaFormat(c.dex);
        textParameter[5].text = ExtensionNumber.ToCommaFormat(c.pie);
        textParameter[6].text = ExtensionNumber.ToCommaFormat(c.vit);
        textParameter[7].text = ExtensionNumber.ToCommaFormat(c.@int);
        textParameter[8].text = ExtensionNumber.ToCommaFormat(c.agi);
        textParameter[9].text = ExtensionNumber.ToCommaFormat(c.luk);

        // textParameter needs at least twelve entries. When no organization or thought is found,
        // that label keeps the text it already had.
        mst.mst_Organization org = CharacterDatabase.GetMstOrganization(c.organization_id);
        if (org != null)
        {
            textParameter[10].text = org.name;
        }

        mst.mst_Thought thought = CharacterDatabase.GetMstThought(c.thought_id);
        if (thought != null)
        {
            textParameter[11].text = thought.name;
        }
    }

    private void OnCompleteGetAB(Object o)
    {
        if (o == null)
        {
            return;
        }
        imgCharacter.sprite = o as Sprite;
        // The image is switched on only here, once a portrait has arrived.
        imgCharacter.enabled = true;
    }
}
