/*
 * Popup showing an accessory's name, description, defense and evasion values, rarity and enchant
 * list. Open takes either an owned (trn) id or a master id. Only the owned case shows the lock
 * button, whose state is flipped locally and written back through GoodsDatabase.
 */
using UnityEngine;
using UnityEngine.UI;
using common;

public class AccessoryStatusInfo : MonoBehaviour
{
	[SerializeField][Header("Inspector")]
	private Text	nameText;
	[SerializeField]
	private Text	descriptionText;
	[SerializeField]
	private Text	physicText;
	[SerializeField]
	private Text	magicText;
	[SerializeField]
	private Text	evasionText;
	[SerializeField]
	private Image	rarityImage;	
	[SerializeField]
	private Sprite[] rarityIcons;
	[SerializeField]
	private Transform contents;
	[SerializeField]
	private Image lockButtonImage;
	[SerializeField]
	private Sprite spriteLock;
	[SerializeField]
	private Sprite spriteUnLock;
	//--- SerializeField : Prefab ---
	[SerializeField][Header("Prefab")]
	private Text enchantText;

	/// <summary>
	/// Set only when Open is called for an owned item; the lock button uses it.
	/// </summary>
	private long trn_accessory_id;
	private bool isLock;
  
	// Use this for initialization
	void Start ()
	{
	
	}

	public void Open(ItemStatus.ItemStatusType type, long value ){
		// Hidden first, so the master view, which sets no lock data, shows no lock button.
		lockButtonImage.enabled = false;
		Accessory a = null;
		switch(type){
    case ItemStatus.ItemStatusType.TrnAccessory :
      a = (Accessory)GoodsDatabase.GetEquipmentStatus(value, def.GoodsType.Accessory);
      isLock = a.IsLock;
      trn_accessory_id = a.id;
      updateLockIcon ();
      break;
    case ItemStatus.ItemStatusType.MstAccessory:
      // The master id is cast to int for this lookup.
      a = (Accessory)GoodsDatabase.GetMstGoodsStatus((int)value , def.GoodsType.Accessory);
      break;
		}

		setInformationMstData (a);
    gameObject.SetActive (true);
	}

  public void Close(){
    gameObject.SetActive (false);
  }

	private void setInformationMstData(Accessory a){
		string itemName = a.name;
		if (a.training_value > 0) {
			// The training level is appended to the name, so level 3 gives "name+3"; level 0 adds
			// nothing.
			itemName += "+" + a.training_value;
		}

		string description = a.description;
		string physicD = a.physical_defense.ToString ();
		string magicD = a.magic_defense.ToString ();
		string evasion = a.evasion_rate.ToString ();
    
    nameText.text = itemName;
    descriptionText.text = description;
    physicText.text = physicD;
    magicText.text = magicD;
    evasionText.text = evasion;

		// rare counts from 1, so rare 1 uses the first icon.
		rarityImage.sprite = rarityIcons [a.rare - 1];
		CreateEnchantList (a);
	}

	/// <summary>
	/// Clears the old rows, then adds one Text for each nonzero enchant id found in the lookup. Ids
	/// of 0 or ids missing from the dictionary produce no row.
	/// </summary>
	private void CreateEnchantList(Equipment e)
	{
		contents.DestroyChildren ();
		int[] enchants = e.GetEnchants;
		var enchantDictionary = GoodsDatabase.GetEnchants (enchants);
		for(int i = 0; i < enchants.Length; i++){
			int enchant = enchants [i];
			if(enchant == 0){
				continue;
			}
			if(enchantDictionary.ContainsKey(enchant)){
				Text t = contents.InstantiateChild<Text>(enchantText.gameObject, string.Empty);
				t.text = enchantDictionary [enchant].name;
			}
		}
	}

	public void OnClick_LockButton(){
		AudioManager.instance.PlaySelect ();
		// The icon updates before the database write, and the write uses the id from the last
		// owned-item Open.
		isLock = !isLock;
    updateLockIcon ();
		GoodsDatabase.UpdateLockFlag (trn_accessory_id, isLock, def.GoodsType.Accessory);
	}

	private void updateLockIcon(){
		lockButtonImage.enabled = true;
		if (isLock) {
			lockButtonImage.sprite = spriteLock;
		} else {
			lockButtonImage.sprite = spriteUnLock;
		}

	}
}
