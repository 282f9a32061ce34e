/*
 * Shows the equipment figures of GameManager's selectStatusCharacter. Open activates the tab and
 * refreshes it. Refresh asks CharacterDatabase for power, hit, attack count, both defences and
 * evasion, and writes each value into its label.
 */
using UnityEngine;
using UnityEngine.UI;
using common;
using util;

public class StatusEquipTab : MonoBehaviour
{
    [SerializeField]
    private Text powerText;
    [SerializeField]
    private Text hitText;
    [SerializeField]
    private Text attackCountText;
    [SerializeField]
    private Text physicalDefenceText;
    [SerializeField]
    private Text magicDefenseText;
    [SerializeField]
    private Text evasionRateText;

    // Use this for initialization
    void Start()
    {

    }
    
    // 開く
    public void Open()
    {
        gameObject.SetActive(true);
        Refresh();
    }

    // 閉じる
    public void Close()
    {
        gameObject.SetActive(false);
    }

    // Statusの表示を更新
    public void Refresh()
    {
        // Values are read fresh on every call, so calling Refresh again updates the labels after
        // equipment changes.
        CharacterDatabase.GetEquipmentParams(MonoSingleton<GameManager>.instance.selectStatusCharacter,
            out string power,
            out int hit,
            out int attackCount,
            out int physicalDefense,
            out int magicDefense,
            out int evasion);

        // Each value sits inside a rich-text color tag, so only the number takes the tag's color.
        powerText.text = "威力　　　<color=#F7E60D>" + power + "</color>";

        hitText.text = "命中　　　<color=#F7E60D>" + hit + "</color>";
        attackCountText.text = "攻撃回数　<color=#F7E60D>" + attackCount + "</color>";
        physicalDefenceText.text = "撃剣耐性　<color=#F7E60D>" + physicalDefense + "</color>";
        magicDefenseText.text = "砲撃耐性　<color=#F7E60D>" + magicDefense + "</color>";
        evasionRateText.text = "回避　　　<color=#F7E60D>" + evasion + "</color>";
    }
}
