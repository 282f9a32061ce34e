/*
 * Lists the player's equipment stacks of one equipment type as cells, and sends the chosen piece
 * to nextPanel. The component used on nextPanel is the blacksmith or the enchant jewel panel,
 * depending on strengtheningType. selectTabKind keeps the current type across Close and Open, so
 * reopening rebuilds the same list. Its initial value 0 is cast to EquipmentType.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class StrengtheningSelectPanel : MonoBehaviour
{
    [SerializeField]
    private def.StrengtheningType strengtheningType;
    [SerializeField]
    private GameObject SelectFrame;
    [SerializeField]
    private ScrollRect ScrollView;
    [SerializeField]
    private Text description;
    [SerializeField]
    private GameObject CellButtonPrefab;
    [SerializeField]
    private GameObject nextPanel;
    public GameObject[] selectTabs;
    private int selectTabKind;

    // Use this for initialization
    void Start()
    {
        if (strengtheningType == def.StrengtheningType.Blacksmith)
        {
            description.text = "鍛錬する武具を選んでください";
        }
        else
        {
            description.text = "改良する武具を選んでください";
        }
        this.ChangeTabKind();
    }
    /// <summary>
    /// Only switches which tab objects are active; the list itself is rebuilt by ChangeTabKind.
    /// </summary>
    public void ChangeTab(int index)
    {
        Debug.Log("ChangeTab: " + index);
        for (int i = 0; i < selectTabs.Length; ++i)
        {
            selectTabs[i].SetActive(i == index);
        }
    }
    /// <summary>
    /// A type of -1 keeps selectTabKind, so calls with no argument rebuild the type already shown.
    /// </summary>
    public void ChangeTabKind(int type = -1)
    {
        // Old cells are removed before the new list is built, and the view is then scrolled to the
        // top.
        ScrollView.content.transform.DestroyChildren();
        if (type != -1)
        {
            selectTabKind = type;
        }
        CreateGoodsList(selectTabKind);
        ScrollView.verticalNormalizedPosition = 1;

    }
    public void Open()
    {
        ChangeTabKind();
        gameObject.SetActive(true);
    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    public void Next(Equipment equipment)
    {
        gameObject.SetActive(false);

        // nextPanel must carry the component that matches strengtheningType; this panel passes
        // itself along with the equipment.
        switch (strengtheningType)
        {
            case def.StrengtheningType.Blacksmith:
                nextPanel.GetComponent<Blacksmith.BlacksmithSelectPanel>().Open(this, equipment);
                break;
            case def.StrengtheningType.Enchant:
                nextPanel.GetComponent<Enchant.EnchantJewelSelectPanel>().Open(this, equipment);
                break;
            default:
                break;
        }
    }
    private void CreateGoodsList(int equipmentType)
    {
        List<Equipment> list = GoodsDatabase.GetEquipmentStacks((def.EquipmentType)equipmentType);
        for (int i = 0; i < list.Count; ++i)
        {
            Equipment e = list[i];

            StrengtheningCellButton cellButton = ScrollView.content.transform.InstantiateChild<StrengtheningCellButton>(CellButtonPrefab);
            cellButton.SetInformation(this, e);
        }
    }
}
