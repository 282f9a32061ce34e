/*
 * Runs the character status screen. Start loads the chosen character, or the first party leader if
 * none was chosen, and fills the description, skill rows, the eight equipment slots, the lock
 * icon, the stat panel and the growth panel. It then builds the tab bar and shows the equipment
 * tab. Opening a slot swaps the equipment frame for a scrolling list of candidates, sorted by a
 * key saved in PlayerPrefsHelper, with an empty choice first. Picking a candidate posts a change
 * to the server, and its callback updates the local tables and the slot held in updateEc; openEc
 * tells sort changes and item-panel closes which list to rebuild. Characters in the sortie list
 * cannot open lists or remove all equipment.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;
using UnityEngine.EventSystems;

public class StatusScene : MonoBehaviour
{

//===========================================================
//	プレハブなどを張り付けるためのもの
//===========================================================

	//サブタイトル S
	[SerializeField] SubTitle subTitle;
	//キャラクターのレアを表す一覧
	[SerializeField] Sprite[] spriteRarityCharacter ;
	//成長 H
	[SerializeField] StatusGrowTab growthFrame ;
	//装備 K
	[SerializeField] StatusEquipTab equipFrame ;
	//スキル S
	[SerializeField] StatusSkillTab skillFrame ;
	//タブ管理 H
	[SerializeField] StatusEquipButton[] statusEquipButton ;
	//アイテムアイコン１ S
	[SerializeField] Image[] equipImageItem ;

	//アイコン系 K
	//装備一覧|武器
	[SerializeField] Sprite[] IconWeaponSprite ;
	//装備一覧|兜
	[SerializeField] Sprite[] IconHelmetSprite ;
	//装備一覧|グローブ
	[SerializeField] Sprite[] IconGloveSprite ;
	//装備一覧|鎧
	[SerializeField] Sprite[] IconArmorSprite ;
	//装備一覧|レッグ
	[SerializeField] Sprite[] IconLegSprite ;
	//装備一覧|ブーツ
	[SerializeField] Sprite[] IconFootSprite ;
	//装備一覧|アクセサリ
	[SerializeField] Sprite[] IconAccessorySprite ;

	//キャラクターの説明 S
	[SerializeField] Text descriptionText ;
	//スキル欄の下地 I*10
	[SerializeField] GameObject[] skillBoxs ;
	//スキルのレア度画像 I*4
	[SerializeField] Sprite[] skillRankIcons ;
	//スキルのアイコン I*10
	[SerializeField] Image[] skillIcons ;
	//スキルの説明 S*10
	[SerializeField] Text[] skillTitleText ;
	/// <summary>
	/// Parallel to skillTitleText, skillIcons and skillBoxs: setSkillInfo uses the same index into
	/// all four for each skill row. Each array therefore needs as many entries as the rows shown,
	/// up to 10.
	/// </summary>
	[SerializeField] Text[] skillDescriptionText ;

	//ロックボタン S
	[SerializeField] Image lockButtonImage ;
	//ロックファイル S
	[SerializeField] Sprite spriteLock ;
	//アンロックファイル S
	[SerializeField] Sprite spriteUnLock ;
	//変更一覧 K
	[SerializeField] ScrollRect changeList ;
	//タブレイアウト K
	[SerializeField] GameObject tabLayout ;
	/// <summary>
	/// Start instantiates one tab toggle per entry. SelectTab maps index 0 to growth, 1 to
	/// equipment and every other index to skill, so the order of these names decides which frame
	/// each tab opens.
	/// </summary>
	[SerializeField] string[] tabName ;
	//ソートと絞込開くやつ H
	[SerializeField] SortOpenButton sortOpenButton ;
	//戻るボタン K
	[SerializeField] Button returnButton ;


//-------------------------------------
//	Prefab
//-------------------------------------
	[Header("Prefab")]
	//変換ボタン
	[SerializeField] Status.ChangeButton changeButton ;
	/// <summary>
	/// Start clones this prefab once per tab name. Each clone must carry an EventTrigger component,
	/// because Start adds its click entry there.
	/// </summary>
	[SerializeField] TabToggle tabToggle ;
	//アイテムステータス
	[SerializeField] ItemStatus itemStatus ;
	//ステータスパネル
	[SerializeField]StatusPanel statusPanel ;



//===========================================================
//	内部情報
//===========================================================
	//ロックしているか
	bool isLock = false ;
	//閉じた後に更新する為のイベント
	private enumChange updateEc ;
	//どの装備一覧か
	private enumChange openEc ;
	//プレイヤーの装備テーブル
	private trn.trn_PlayerUnit playerUnit ;
	private trn.trn_CharacterStack mtcs ;
	//出撃しているか
	private bool isSortie = false ;
	//対象のキャラクターイド
	private long selectStatusCharacter = 0 ;
	/// <summary>
	/// Server part id for each slot, indexed by enumChange: weapon 1, helmet 4, armor 5, gloves 6,
	/// mantle 8, foot 7, accessories 9 and 10. Its eight entries must stay in step with the enum
	/// order.
	/// </summary>
	private int[] partIds = { 1, 4, 5, 6, 8, 7, 9, 10 } ;
	//装備一覧
	private Equipment[] equipList = new Equipment[ (int)enumChange.ChangeMax ] ;

//===========================================================
//	必要な情報列挙型
//===========================================================
	public enum enumChange
	{
		/// <summary>
		/// The order of these values is the index into equipList, equipImageItem, statusEquipButton
		/// and partIds, so reordering them shifts every one of those arrays.
		/// </summary>
		ChangeWeapon_1,
		ChangeHelmet,
		ChangeArmor,
		ChangeGloves,
		ChangeMantle,
		ChangeFoot,
		ChangeAccessories_1,
		ChangeAccessories_2,
		/// <summary>
		/// Count sentinel (8), not a slot: it sizes equipList and bounds the slot loops in Start
		/// and OnCloseEquipmentRemoveAll.
		/// </summary>
		ChangeMax,
	}




	//列挙型から装備タイプを渡す Ｋ
	private int getGuardType( enumChange ec )
	{
		// Maps a guard slot to the type filter passed to GetChangeEquipmentList; weapon and
		// accessory slots match no case and get 0. For example, ChangeGloves gives 2 and
		// ChangeAccessories_1 gives 0.
		int guardType = 0 ;

		switch ( ec )
		{
			case enumChange.ChangeHelmet:
				guardType = 1 ; break ;
			case enumChange.ChangeArmor:
				guardType = 3 ; break ;
			case enumChange.ChangeGloves:
				guardType = 2 ; break ;
			case enumChange.ChangeMantle:
				guardType = 4 ; break ;
			case enumChange.ChangeFoot:
				guardType = 5 ; break ;
		}

		return( guardType ) ;
	}

	//初期化情報
	void Start ()
	{
		//メッセージ変更
		subTitle.SetInformation("◆ステータス");

		//選択した対象の情報を取得
		GameManager gameManager = GameManager.instance;
		// A value of 0 means no character was chosen before this scene opened.
		selectStatusCharacter = gameManager.selectStatusCharacter;

		//もしもなかったら主人公の情報にしておく
		if( selectStatusCharacter == 0 )
		{
			selectStatusCharacter = PartyDatabase.GetFirstPartyLeader().id;
			// Written back so later readers of GameManager, such as OnClick_RemoveEquipmentAll,
			// get the same id as this field.
			gameManager.selectStatusCharacter = selectStatusCharacter;
		}

		// playerUnit must be loaded before setSkillInfo and updateEquipInfo, since both read its
		// skill and equipment fields.
		playerUnit = CharacterDatabase.GetPlayerUnitData( selectStatusCharacter );

		common.Character chara = new common.Character(CharacterDatabase.GetStatus(selectStatusCharacter));

		//初期化
			//説明
			descriptionText.text = chara.description;	
			//スキル
			setSkillInfo( chara.skill_count_max ) ;
			//装備一覧
			for ( enumChange ec = enumChange.ChangeWeapon_1 ; ec < enumChange.ChangeMax ; ec++ )
			{
				// Fills equipList in enum order; the list builders later read the worn item from
				// it to build their "old → new" text.
				updateEquipInfo( ec ) ;
			}
		
		//ＧＰ数などの情報
		isLock = chara.IsLock ;
		//ロック画像の更新
		updateLockIcon();

		//ステータスパネルの変更
		statusPanel.setParameter( chara ) ;

		// Passed to growthFrame in this fixed order: vit, pie, int, luk, str, dex, agi.
		int[] growthArray = new int[]
		{
			chara.vit_growth,
			chara.pie_growth,
			chara.int_growth,
			chara.luk_growth,
			chara.str_growth,
			chara.dex_growth,
			chara.agi_growth,
		} ;
		growthFrame.setInformation( chara.name, chara.kana, growthArray ) ;

		List<long> sortie_ids ;
		// A character whose id is in this list gets isSortie set. The list-opening and remove-all
		// handlers then refuse with the "no" sound.
		sortie_ids = CharacterDatabase.GetSortieIDs() ;
		isSortie = false ;
		//出撃しているか
		if( sortie_ids.Contains( selectStatusCharacter ) )
		{
			isSortie = true ;
		}

		for ( int i = 0 ; i < tabName.Length ; i++ )
		{
			var tab = Instantiate( tabToggle ) ;
			tab.name = tabToggle.name + i ;
			// The third argument is true only for index 1, the equipment tab, which matches the
			// frame opened at the end of Start.
			tab.SetInformation( i, tabName[i] , i == 1 ) ;
			tab.transform.SetParent( tabLayout.transform, false ) ;

			var trigger = tab.GetComponent<EventTrigger>();
			var entry = new EventTrigger.Entry () ;
			entry.eventID = EventTriggerType.PointerClick;
			// All tabs share one handler. SelectTab finds the clicked tab through
			// eventData.selectedObject instead of capturing the loop counter i.
			entry.callback.AddListener( ( eventData ) => { this.SelectTab( eventData ); } );
			trigger.triggers.Add(entry);
		}

		// Start ends with the equipment frame as the first view.
		growthFrame.Close() ;
		skillFrame.Close() ;
		equipFrame.Open() ;
	}

	//タブのクリック処理
	void SelectTab( BaseEventData eventData )
	{
		// Reads the TabToggle on the selected object to get its index, which Start set from the
		// loop counter.
		var selectedObject = eventData.selectedObject ;
		var tab = selectedObject.GetComponent<TabToggle>() ;

		//成長
		if ( tab.index == 0 )
		{
			OnClick_GrowthTab();
		}
		//装備
		else if ( tab.index == 1 )
		{
			OnClick_EquipmentTab();
		}
		//スキル
		else
		{
			OnClick_SkillTab();
		}

		// Whichever tab is picked, any open change list is hidden and the return button is shown
		// again.
		changeList.gameObject.SetActive( false ) ;
		returnButton.gameObject.SetActive( true ) ;
	}


	//スキル取得 LvUp報酬で取得
	void setSkillInfo( int skillCountMax )
	{
		//TrnPlayerUnitから
		int[] skillIds ;
		// Ten fixed skill slots from the player unit; a 0 id is treated as an empty slot.
		skillIds = new int[]
		{
			playerUnit.skill_1,
			playerUnit.skill_2,
			playerUnit.skill_3,
			playerUnit.skill_4,
			playerUnit.skill_5,
			playerUnit.skill_6,
			playerUnit.skill_7,
			playerUnit.skill_8,
			playerUnit.skill_9,
			playerUnit.skill_10
		} ;
		//取れるレア度のスキル数が超えていたら縮小
		if( skillCountMax > skillIds.Length )
		{
			// Clamps the count to the ten slots, so a max of 12 shows 10 rows; a max of 0 or less
			// shows none.
			skillCountMax = skillIds.Length ;
		}


		//とりあえず全部デスアクティブにする
		foreach ( GameObject skillBox in skillBoxs )
		{
			// Hiding every box first keeps rows at or beyond skillCountMax hidden; with a max of
			// 3, rows 3 to 9 stay off.
			skillBox.SetActive( false ) ;
		}

		//表示する数をいれてforeachの動きで動かす
		for ( int index = 0 ; index < skillCountMax ; index++ )
		{
			// Defaults used when the id is 0 or the master lookup returns null: name "なし", an
			// empty effect and a hidden icon.
			string skillName = "なし" ;
			string skillEffect = string.Empty ;
			skillIcons[index].enabled = false ;

			//情報が入ってたらmaster_skillから検索
			if ( skillIds[index] != 0 )
			{
				var skill = CharacterDatabase.getMstClassSkillData( skillIds[index] ) ;
				if ( skill != null )
				{
					skillName = skill.name ;
					skillEffect = skill.effect ;
					// Rank is 1-based, so rank 3 selects skillRankIcons[2]; ranks must lie between
					// 1 and the number of rank icons.
					skillIcons[index].sprite = skillRankIcons[skill.rank - 1] ;
					skillIcons[index].enabled = true ;
				}
			}

			//アクティブにして情報を入れる
			skillTitleText[index].text = skillName ;
			skillDescriptionText[index].text = skillEffect ;
			skillBoxs[index].SetActive( true ) ;
		}
	}

	//装備一覧 K
	void updateEquipInfo( enumChange ec )
	{
		// Starts from the empty-slot state. If the lookup returns null, the slot shows "装備なし" with
		// its icon hidden.
		var name = "装備なし" ;
		Equipment data = null ; 
		long id = 0 ;
		// The shared itemStatus panel is reset to no type each time a slot is refreshed.
		itemStatus.setStatusType(ItemStatus.ItemStatusType.None);
		ItemStatus.ItemStatusType statusType = ItemStatus.ItemStatusType.None ;

		Sprite[] iconSprites = null ;
		switch ( ec )
		{
			case enumChange.ChangeWeapon_1:
				// Equipment ids are stored as strings and parsed here; long.Parse throws on text
				// that is not a number.
				id = long.Parse(playerUnit.equipment_weapon_1);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Weapon ) ;
				statusType = ItemStatus.ItemStatusType.TrnWeapon ;
				iconSprites = IconWeaponSprite ;
			break ;
			case enumChange.ChangeHelmet:
				id = long.Parse(playerUnit.equipment_helmet);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Guard ) ;
				statusType = ItemStatus.ItemStatusType.TrnGuard ;
				iconSprites = IconHelmetSprite ;
			break ;
			case enumChange.ChangeArmor:
				id = long.Parse(playerUnit.equipment_armor);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Guard ) ;
				statusType = ItemStatus.ItemStatusType.TrnGuard ;
				iconSprites = IconArmorSprite ;
			break ;
			case enumChange.ChangeGloves:
				id = long.Parse(playerUnit.equipment_gloves);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Guard ) ;
				statusType = ItemStatus.ItemStatusType.TrnGuard ;
				iconSprites = IconGloveSprite ;
			break ;
			case enumChange.ChangeMantle:
				id = long.Parse(playerUnit.equipment_mantle);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Guard ) ;
				statusType = ItemStatus.ItemStatusType.TrnGuard ;
				iconSprites = IconLegSprite ;
			break ;
			case enumChange.ChangeFoot:
				id = long.Parse(playerUnit.equipment_foot);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Guard ) ;
				statusType = ItemStatus.ItemStatusType.TrnGuard ;
				iconSprites = IconFootSprite ;
			break ;
			case enumChange.ChangeAccessories_1:
				id = long.Parse(playerUnit.equipment_accessories_1);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Accessory ) ;
				statusType = ItemStatus.ItemStatusType.TrnAccessory ;
				iconSprites = IconAccessorySprite ;
			break ;
			case enumChange.ChangeAccessories_2:
				id = long.Parse(playerUnit.equipment_accessories_2);
				data = GoodsDatabase.GetEquipment ( id, def.GoodsType.Accessory ) ;
				statusType = ItemStatus.ItemStatusType.TrnAccessory ;
				iconSprites = IconAccessorySprite ;
			break ;
		}
		// Stores the found item, or null, so the list builders can read the worn item by slot
		// index.
		equipList[(int)ec] = data ;

		//もしデータがあったら
		if( data != null )
		{
			name = data.name ;
			//アイコンも登録
			equipImageItem[(int)ec].sprite = AssetBundleKeeper.GetIcon ( data ) ;
			equipImageItem[(int)ec].gameObject.SetActive( true ) ;
		}
		else
		{
			equipImageItem[(int)ec].gameObject.SetActive( false ) ;
		}
		
		// id is passed even when data is null, so a slot whose id matches no equipment still
		// carries that id.
		statusEquipButton[(int)ec].setInformation ( name, id, statusType ) ;
		// Registers the close callback on every slot refresh. When the item panel closes, the
		// callback rebuilds whichever list openEc names.
		itemStatus.setCallbackClose ( itemStatusCloseCallback ) ;
	}



	//ロックアイコンを更新
	void updateLockIcon()
	{
		if ( isLock )
		{
			lockButtonImage.sprite = spriteLock ;
		}
		else
		{
			lockButtonImage.sprite = spriteUnLock ;
		}
	}

	//一覧を純化させる
	void DeleteItemList(bool isResetPosition)
	{
		if (isResetPosition)
		{
			// 1 is the top of a vertical ScrollRect, so a reset scrolls the list back to its first
			// entry.
			changeList.verticalNormalizedPosition = 1f;
		}
		// Old buttons are destroyed before every rebuild, so repeated sorts do not stack duplicate
		// rows.
		changeList.content.DestroyChildren ();
	}

	//変換一覧|武器 一覧取得部
	void CreateWeaponList( bool isResetPosition )
	{
		DeleteItemList ( isResetPosition ) ;
		
		//武器一覧を取得
		List<Goods> equipList = GoodsDatabase.GetChangeEquipmentList<Weapon>("Weapon", 0);

		// Each comparer subtracts a's value from b's, which gives descending order. With training
		// values 5 and 3, b - a = 3 - 5 = -2, so 5 comes first. Unknown sort names fall to the
		// rarity sort. The local equipList hides the field, so the worn item is read later through
		// this.equipList.
		switch ( PlayerPrefsHelper.SortEquipmentWeapon )
		{
			case "鍛錬":
				equipList.Sort ( ( Goods a, Goods b ) => 
				{
					return ( ((Weapon)b).training_value - ((Weapon)a).training_value );
				} ) ;
			break ;
			case "改良":
				equipList.Sort ( ( Goods a, Goods b ) => 
				{
					return ( ((Weapon)b).GetEnchantCounts() - ((Weapon)a).GetEnchantCounts() );
				} ) ;
			break ;
			case "価格":
				equipList.Sort ( ( Goods a, Goods b ) => 
				{
					// The sale_price difference is cast to int to fit the comparer's return type.
					return ((int)( b.sale_price - a.sale_price ));
				} ) ;
				break ;
			case "攻撃力":
				equipList.Sort ( ( Goods a, Goods b ) => 
				{
					return ( ((Weapon)b).max_power - ((Weapon)a).max_power );
				} ) ;
			break ;
			case "攻撃回数":
				equipList.Sort ( ( Goods a, Goods b ) => 
				{
					return ( ((Weapon)b).attack_count - ((Weapon)a).attack_count );
				} ) ;
			break ;
			case "命中":
				equipList.Sort ( ( Goods a, Goods b ) => 
				{
					return ( ((Weapon)b).hit - ((Weapon)a).hit );
				} ) ;
			break ;
			default:
				equipList.Sort ( ( Goods a, Goods b ) => 
				{
					return ( ((Weapon)b).rare - ((Weapon)a).rare );
				} ) ;
			break  ;
		}


		//装備なしを挿入
		Weapon noWeapon = new Weapon () ;
		noWeapon.rare = 0 ;
		noWeapon.name = "装備なし" ;
		// Inserted after sorting, so the empty choice stays at index 0 whatever the key.
		equipList.Insert ( 0, noWeapon ) ;

		//変更するための値を算出
		Weapon wep = (Weapon)this.equipList[(int)enumChange.ChangeWeapon_1];
		// Stays empty when nothing is worn, so each row then shows only the candidate's value
		// instead of "old → new".
		string changeString = string.Empty;
		if ( wep != null )
		{
			switch ( PlayerPrefsHelper.SortEquipmentWeapon )
			{
				case "鍛錬":
					changeString = wep.training_value.ToString();
				break ;
				case "改良":
					changeString = wep.GetEnchantCounts().ToString();
				break ;
				case "価格":
					changeString = wep.sale_price.ToCommaFormat();
				break ;
				case "攻撃力":
					changeString = wep.max_power.ToString();
				break ;
				case "攻撃回数":
					changeString =  wep.attack_count.ToString();
				break ;
				case "命中":
					changeString =  wep.hit.ToString();
				break ;
				default:
					changeString =  wep.rare.ToString();
				break ;
			}

			// For example, sorting by attack power with a worn weapon of 120 gives "120 → ", and a
			// candidate of 150 then reads "120 → 150".
			changeString += " → " ;
		}

		//表示
		foreach ( Weapon item in equipList )
		{
			string paramString = changeString;
			// Uses the same key as the sort, so the number shown on each row is the one the list
			// is ordered by.
			switch ( PlayerPrefsHelper.SortEquipmentWeapon )
			{
				case "鍛錬":
					paramString += item.training_value.ToString();
				break ;
				case "改良":
					paramString += item.GetEnchantCounts().ToString();
				break ;
				case "価格":
					paramString += item.sale_price.ToCommaFormat();
				break ;
				case "攻撃力":
					paramString += item.max_power.ToString();
				break ;
				case "攻撃回数":
					paramString += item.attack_count.ToString();
				break ;
				case "命中":
					paramString += item.hit.ToString();
				break ;
				default:
					paramString += item.rare.ToString();
				break ;
			}

			var button = Instantiate( changeButton ) ;
			button.transform.SetParent( changeList.content.transform, false ) ;
			// Each button carries its item and slot; OnClick_ChangeEquipment reads the slot back
			// as cb.mEc.
			button.SetInformation ( item, enumChange.ChangeWeapon_1, paramString ) ;
		}
	}

	void CreateGuardList( enumChange ec, bool isResetPosition )
	{
		DeleteItemList ( isResetPosition ) ;
		
		// guardType limits the list to the piece type of this slot, as mapped by getGuardType.
		int guardType = getGuardType( ec ) ;
		//守備アイテム一覧を取得
		List<Goods> equipList = GoodsDatabase.GetChangeEquipmentList<Guard>("Guard", guardType );
		// Same descending b-minus-a rule as the weapon list, over the guard keys and the guard
		// sort preference.
		switch ( PlayerPrefsHelper.SortEquipmentGuard )
		{
			case "鍛錬":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Guard)b).training_value - ((Guard)a).training_value ) ; } ) ;
			break ;
			case "改良":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Guard)b).GetEnchantCounts() - ((Guard)a).GetEnchantCounts() ) ; } ) ;
			break ;
			case "価格":
				equipList.Sort ( ( Goods a, Goods b ) => { return ((int)( b.sale_price - a.sale_price ) ) ; } ) ;
			break ;
			case "撃剣耐性":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Guard)b).physical_defense - ((Guard)a).physical_defense ) ; } ) ;
			break ;
			case "砲撃耐性":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Guard)b).magic_defense - ((Guard)a).magic_defense ) ; } ) ;
			break ;
			case "回避率":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Guard)b).evasion_rate - ((Guard)a).evasion_rate ) ; } ) ;
			break ;
			default:
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Guard)b).rare - ((Guard)a).rare ) ; } ) ;
			break  ;
		}
		Guard noGuard = new Guard () ;
		noGuard.rare = 0 ;
		noGuard.name = "装備なし" ;
		// The empty guard choice is likewise put first, after sorting.
		equipList.Insert ( 0, noGuard ) ;

		//変更するための値を算出
		Guard guard = (Guard)this.equipList[(int)( ec )];
		string changeString = string.Empty;
		if ( guard != null )
		{
			switch ( PlayerPrefsHelper.SortEquipmentGuard )
			{
				case "鍛錬":
					changeString = guard.training_value.ToString() ;
				break ;
				case "改良":
					changeString = guard.GetEnchantCounts().ToString() ;
				break ;
				case "価格":
					changeString = guard.sale_price.ToCommaFormat() ;
				break ;
				case "撃剣耐性":
					changeString =  guard.physical_defense.ToString() ;
				break ;
				case "砲撃耐性":
					changeString =  guard.magic_defense.ToString() ;
				break ;
				case "回避率":
					changeString =  guard.evasion_rate.ToString() ;
				break ;
				default:
					changeString =  guard.rare.ToString() ;
				break ;
			}

			changeString += " → " ;
		}

		//表示
		foreach ( Guard item in equipList )
		{
			string paramString = changeString;
			switch ( PlayerPrefsHelper.SortEquipmentGuard )
			{
				case "鍛錬":
					paramString += item.training_value.ToString() ;
				break ;
				case "改良":
					paramString += item.GetEnchantCounts().ToString() ;
				break ;
				case "価格":
					paramString += item.sale_price.ToCommaFormat() ;
				break ;
				case "撃剣耐性":
					paramString += item.physical_defense.ToString() ;
				break ;
				case "砲撃耐性":
					paramString += item.magic_defense.ToString() ;
				break ;
				case "回避率":
					paramString += item.evasion_rate.ToString() ;
				break ;
				default:
					paramString += item.rare.ToString() ;
				break ;
			}

			var button = Instantiate( changeButton ) ;
			button.transform.SetParent( changeList.content.transform, false ) ;
			// ec is stored on the button, so the change request targets this guard slot.
			button.SetInformation ( item, ec, paramString ) ;
		}
	}

	void CreateAccessoriesList( enumChange ec, bool isResetPosition )
	{
		DeleteItemList ( isResetPosition ) ;
		
		//アクセサリ一覧を取得
		List<Goods> equipList = GoodsDatabase.GetChangeEquipmentList<Accessory>("Accessory", 0 );
		// Both accessory slots share one candidate list and one sort preference; only the worn
		// item used for the prefix depends on ec.
		switch ( PlayerPrefsHelper.SortEquipmentAccessory )
		{
			case "鍛錬":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Accessory)b).training_value - ((Accessory)a).training_value ) ; } ) ;
			break ;
			case "改良":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Accessory)b).GetEnchantCounts() - ((Accessory)a).GetEnchantCounts() ) ; } ) ;
			break ;
			case "価格":
				equipList.Sort ( ( Goods a, Goods b ) => { return ((int)( b.sale_price - a.sale_price ) ) ; } ) ;
			break ;
			case "撃剣耐性":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Accessory)b).physical_defense - ((Accessory)a).physical_defense ) ; } ) ;
			break ;
			case "砲撃耐性":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Accessory)b).magic_defense - ((Accessory)a).magic_defense ) ; } ) ;
			break ;
			case "回避率":
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Accessory)b).evasion_rate - ((Accessory)a).evasion_rate ) ; } ) ;
			break ;
			default:
				equipList.Sort ( ( Goods a, Goods b ) => { return ( ((Accessory)b).rare - ((Accessory)a).rare ) ; } ) ;
			break  ;
		}
		Accessory noAccessory = new Accessory () ;
		noAccessory.rare = 0 ;
		noAccessory.name = "装備なし" ;
		equipList.Insert ( 0, noAccessory ) ;

		//変更するための値を算出
		Accessory accessory = (Accessory)this.equipList[(int)( ec )];
		string changeString = string.Empty;
		if ( accessory != null )
		{
			switch ( PlayerPrefsHelper.SortEquipmentAccessory )
			{
				case "鍛錬":
					changeString = accessory.training_value.ToString() ;
					break ;
				case "改良":
					changeString = accessory.GetEnchantCounts().ToString() ;
					break ;
				case "価格":
					changeString = accessory.sale_price.ToCommaFormat() ;
					break ;
				case "撃剣耐性":
					changeString =  accessory.physical_defense.ToString() ;
					break ;
				case "砲撃耐性":
					changeString =  accessory.magic_defense.ToString() ;
					break ;
				case "回避率":
					changeString =  accessory.evasion_rate.ToString() ;
					break ;
				default:
					changeString =  accessory.rare.ToString() ;
					break ;
			}

			changeString += " → ";
		}

		//表示
		foreach ( Accessory item in equipList )
		{
			string paramString = changeString ;
			switch ( PlayerPrefsHelper.SortEquipmentAccessory )
			{
				case "鍛錬":
					paramString += item.training_value.ToString() ;
				break ;
				case "改良":
					paramString += item.GetEnchantCounts().ToString() ;
				break ;
				case "価格":
					paramString += item.sale_price.ToCommaFormat() ;
				break ;
				case "撃剣耐性":
					paramString += item.physical_defense.ToString() ;
				break ;
				case "砲撃耐性":
					paramString += item.magic_defense.ToString() ;
				break ;
				case "回避率":
					paramString += item.evasion_rate.ToString() ;
				break ;
				default:
					paramString += item.rare.ToString() ;
				break ;
			}

			var button = Instantiate( changeButton ) ;
			button.transform.SetParent( changeList.content.transform, false ) ;
			button.SetInformation ( item, ec, paramString ) ;
		}
	}

	//ロックボタン　ロックかアンロックか更新も同時に ＫＹ
	public void OnClick_LockButton()
	{
		AudioManager audioManager = AudioManager.instance;
		audioManager.PlaySelect();

		//ロック状態を変更し、フラグを読み込んで表示変更、さらにSAVE
		this.isLock ^= true;
		this.updateLockIcon();
		// The icon is updated first, and then the flipped flag is saved for this character.
		CharacterDatabase.UpdateLockFlag( selectStatusCharacter, this.isLock );
	}

	/// <summary>
	/// Each tab handler leaves exactly one of the three frames open.
	/// </summary>
	public void OnClick_GrowthTab()
	{
		AudioManager audioManager = AudioManager.instance;

		audioManager.PlaySelect();

		growthFrame.Open() ;
		skillFrame.Close() ;
		equipFrame.Close() ;
	}

	public void OnClick_EquipmentTab()
	{
		AudioManager audioManager = AudioManager.instance;

		audioManager.PlaySelect();
		
		growthFrame.Close() ;
		skillFrame.Close() ;
		equipFrame.Open() ;
	}

	public void OnClick_SkillTab()
	{
		AudioManager audioManager = AudioManager.instance;

		audioManager.PlaySelect();

		growthFrame.Close() ;
		skillFrame.Open() ;
		equipFrame.Close() ;
	}

	/// <summary>
	/// Rebuilds the list for openEc and passes false, so the scroll position is kept.
	/// </summary>
	public void itemStatusCloseCallback( long i )
	{
		switch ( openEc )
		{
			case enumChange.ChangeWeapon_1:
				CreateWeaponList( false ) ;
			break ;
			case enumChange.ChangeAccessories_1:
			case enumChange.ChangeAccessories_2:
				CreateAccessoriesList( openEc, false ) ;
			break ;
			case enumChange.ChangeHelmet:
			case enumChange.ChangeArmor:
			case enumChange.ChangeGloves:
			case enumChange.ChangeMantle:
			case enumChange.ChangeFoot:
				CreateGuardList( openEc, false ) ;
			break ;
		}
	}

	// ボタンイベント　装備一覧を開く　Ｄ
	public void OnClick_OpenListWeapon()
	{
		AudioManager audioManager = AudioManager.instance;
		//出撃データでないか	さらに取得
		if( isSortie == true)
		{
			audioManager.PlayNo();
			return ;
		}
		else
		{
			audioManager.PlayYes();
		}

		// Swaps the equipment frame, the tabs and the return button for the change list.
		// OnClick_CloseList and the change callbacks reverse these four toggles.
		equipFrame.gameObject.SetActive( false ) ;
		tabLayout.gameObject.SetActive( false ) ;
		changeList.gameObject.SetActive( true ) ;
		returnButton.gameObject.SetActive( false ) ;
		// openEc must be set before the sort dialog or the item panel can call back, because both
		// rebuild the list it names.
		openEc = enumChange.ChangeWeapon_1 ;
		// The sort button starts from the saved weapon key and reports a new choice to
		// OnCloseSortDialog.
		sortOpenButton.Init ( PlayerPrefsHelper.SortEquipmentWeapon, OnCloseSortDialog ) ;
		sortOpenButton.changeSortPreset ( def.SortPreset.TrnWeaponsEquip ) ;

		CreateWeaponList( true ) ;
	}

	/// <summary>
	/// ec arrives from the UI as an int and is cast to enumChange; it must be one of the guard slot
	/// values for CreateGuardList to match.
	/// </summary>
	public void OnClick_OpenGuard( int ec )
	{
		AudioManager audioManager = AudioManager.instance;

		//出撃データでないか	さらに取得
		if( isSortie == true)
		{
			audioManager.PlayNo();
			return ;
		}
		else
		{
			audioManager.PlayYes();
		}

		equipFrame.gameObject.SetActive( false ) ;
		tabLayout.gameObject.SetActive( false ) ;
		changeList.gameObject.SetActive( true ) ;
		returnButton.gameObject.SetActive( false ) ;
		sortOpenButton.Init ( PlayerPrefsHelper.SortEquipmentGuard, OnCloseSortDialog ) ;
		
		openEc = (enumChange)ec ;
		sortOpenButton.changeSortPreset ( def.SortPreset.TrnGoodsEquip ) ;
		CreateGuardList( openEc, true ) ;
	}

	//アクセサリも
	public void OnClick_OpenAccessory( int ec )
	{
		AudioManager audioManager = AudioManager.instance;

		//出撃データでないか	さらに取得
		if( isSortie == true)
		{
			audioManager.PlayNo();
			return ;
		}
		else
		{
			audioManager.PlayYes();
		}

		equipFrame.gameObject.SetActive( false ) ;
		tabLayout.gameObject.SetActive( false ) ;
		changeList.gameObject.SetActive( true ) ;
		returnButton.gameObject.SetActive( false ) ;
		sortOpenButton.Init ( PlayerPrefsHelper.SortEquipmentAccessory, OnCloseSortDialog ) ;
		// ec must be ChangeAccessories_1 or ChangeAccessories_2. OnCloseSortDialog's default
		// branch and the item-panel callback rely on openEc holding one of them.
		openEc = (enumChange)ec ;
		
		sortOpenButton.changeSortPreset ( def.SortPreset.TrnGoodsEquip ) ;
		CreateAccessoriesList( openEc, true ) ;
	}

	//ボタンイベント　戻るボタン
	public void OnClick_CloseList()
	{
		AudioManager audioManager = AudioManager.instance;

		audioManager.PlayNo();

		// Reverses the four toggles made when a list was opened, without sending anything.
		changeList.gameObject.SetActive( false ) ;
		tabLayout.gameObject.SetActive( true ) ;
		equipFrame.gameObject.SetActive( true) ;
		returnButton.gameObject.SetActive( true ) ;
	}

	//装備変更ボタンコールバック
	public void OnClick_ChangeEquipment ( Status.ChangeButton cb )
	{
		AudioManager audioManager = AudioManager.instance;
		audioManager.PlayYes();

		//値を更新のために参照しておく
		updateEc = cb.mEc ;

		//装備変更を行っていいか確認
		int oldEquipmentId = 0 ;
		switch ( updateEc )
		{
			case enumChange.ChangeWeapon_1:
				// The worn id is parsed only to detect the empty-to-empty case below.
				oldEquipmentId = int.Parse( playerUnit.equipment_weapon_1 ) ;
			break ;
			case enumChange.ChangeHelmet:
				oldEquipmentId = int.Parse( playerUnit.equipment_helmet ) ;
			break ;
			case enumChange.ChangeArmor:
				oldEquipmentId = int.Parse( playerUnit.equipment_armor ) ;
			break ;
			case enumChange.ChangeGloves:
				oldEquipmentId = int.Parse( playerUnit.equipment_gloves ) ;
			break ;
			case enumChange.ChangeMantle:
				oldEquipmentId = int.Parse( playerUnit.equipment_mantle ) ;
			break ;
			case enumChange.ChangeFoot:
				oldEquipmentId = int.Parse( playerUnit.equipment_foot) ;
			break ;
			case enumChange.ChangeAccessories_1:
				oldEquipmentId = int.Parse( playerUnit.equipment_accessories_1 ) ;
			break ;
			case enumChange.ChangeAccessories_2:
				oldEquipmentId = int.Parse( playerUnit.equipment_accessories_2 ) ;
			break ;
		}

		//変更しないなら一覧を閉じて終了させる
		if ( oldEquipmentId == 0 && cb.itemId == 0 )
		{
			changeList.gameObject.SetActive( false ) ;
			tabLayout.gameObject.SetActive( true ) ;
			equipFrame.gameObject.SetActive( true ) ;
			returnButton.gameObject.SetActive( true ) ;
			return;
		}

		DialogManager dialogManager = DialogManager.instance;
		dialogManager.waitDialog.Connecting();
	
		// Converts the slot index to the server part id; for example, ChangeMantle (index 4) gives
		// partIds[4] = 8.
		int partId = partIds[(int)(cb.mEc)];
		
		// itemId goes through ToString and int.Parse to fit the int parameter; int.Parse throws if
		// the value lies outside int range.
		send.send_ChangeEquipment sendData = new send.send_ChangeEquipment( selectStatusCharacter, partId, int.Parse ( cb.itemId.ToString() ) );
		HttpManager httpManager = HttpManager.instance;
		// The wait dialog opened above is closed at the start of ChangeEquipmentCallback.
		httpManager.Post<send.send_ChangeEquipment>(URL.EQUIPMENT_CHANGE, sendData, this.ChangeEquipmentCallback );
	}

	//装備変更時の処理で入る
	private void ChangeEquipmentCallback( string json  )
	{
		DialogManager _dialogManager = DialogManager.instance;
		_dialogManager.waitDialog.Close();

		response.response_ChangeEquipment res;
		// With a null or empty body the table updates are skipped, but the slot and frames below
		// are still refreshed from the existing data.
		if ( !string.IsNullOrEmpty( json ) )
		{
			// When the check fails, the method returns early and leaves the change list open.
			if ( !util.ResponseHelper.CheckResponse<response.response_ChangeEquipment>(json, out res, _dialogManager.modalDialog) )
			{
				return;
			}

			//trn_player_unitがあったら実行
			if ( json.IndexOf ( "\"trn_player_unit\"" ) >= 0 )
			{
				//データベースのアップデート
				playerUnit = res.trn_player_unit.update;
				// playerUnit is replaced before updateEquipInfo runs below, so the slot reads the
				// new equipment id.
				playerUnit.UpdateDatabase() ;
			}
			// Each stack section is read only when its key appears in the raw JSON, so responses
			// that omit a stack type skip it. Null entries inside an update array are skipped as
			// well.
			if ( json.IndexOf ( "\"trn_weapon_stack\"" ) >= 0 )
			{
				for( int i = 0 ; i < res.trn_weapon_stack.update.Length ; i++ )
				{
					if ( res.trn_weapon_stack.update[i] != null )
					{
						GoodsDatabase.UpdateWeaponDatabaseNoLock ( res.trn_weapon_stack.update[i] ) ;
					}
				}
			}

			if ( json.IndexOf ( "\"trn_guard_stack\"" ) >= 0 )
			{
				for( int i = 0 ; i < res.trn_guard_stack.update.Length ; i++ )
				{

					if ( res.trn_guard_stack.update[i] != null )
					{
						GoodsDatabase.UpdateGuardDatabaseNoLock ( res.trn_guard_stack.update[i] ) ;
					}
						
				}
			}
			if ( json.IndexOf ( "\"trn_accessory_stack\"" ) >= 0 )
			{
				for( int i = 0 ; i < res.trn_accessory_stack.update.Length ; i++ )
				{
					if ( res.trn_accessory_stack.update[i] != null )
					{
						GoodsDatabase.UpdateAccessoryDatabaseNoLock ( res.trn_accessory_stack.update[i] ) ;
					}
				}
			}

		}

		//装備一覧を更新
		updateEquipInfo ( updateEc ) ;

		//装備一覧を戻す
		changeList.gameObject.SetActive( false ) ;
		tabLayout.gameObject.SetActive( true ) ;
		equipFrame.gameObject.SetActive( true ) ;
		// Refresh runs after the frame is active again, together with the other three toggles that
		// close the list.
		equipFrame.Refresh();
		returnButton.gameObject.SetActive( true ) ;
	}

	//戻るボタンを押したら
	public void OnClick_ReturnButton()
	{
		AudioManager audioManager = AudioManager.instance;
		GameManager gameManager = GameManager.instance;

		audioManager.PlayNo();

		// Unloading the "Status" scene leaves this screen.
		gameManager.UnloadScene( "Status" ) ;
	}


	//ソートダイアログ時のコールバック K
	private void OnCloseSortDialog( string buttonName )
	{
		// Saves the chosen key under the preference for the open list type, then rebuilds from the
		// top. The default branch covers both accessory slots.
		switch ( openEc )
		{
			case enumChange.ChangeWeapon_1:
				PlayerPrefsHelper.SortEquipmentWeapon = buttonName ;
				CreateWeaponList( true ) ;
			break ;
			case enumChange.ChangeHelmet:
			case enumChange.ChangeArmor:
			case enumChange.ChangeGloves:
			case enumChange.ChangeMantle:
			case enumChange.ChangeFoot:
				PlayerPrefsHelper.SortEquipmentGuard = buttonName ;
				CreateGuardList( openEc, true ) ;
			break ;
			default:
				PlayerPrefsHelper.SortEquipmentAccessory = buttonName ;
				CreateAccessoriesList( openEc, true ) ;
			break ;
		}
	}


	//一括解除
	public void OnClick_RemoveEquipmentAll()
	{
		AudioManager audioManager = AudioManager.instance;

		//出撃データでないか	さらに取得
		if( isSortie == true)
		{
			audioManager.PlayNo();
			return ;
		}
		else
		{
			audioManager.PlayYes();
		}

		DialogManager _dialogManager = DialogManager.instance;
		_dialogManager.waitDialog.Connecting();

		//装備一括解除をPOST
		GameManager gameManager = GameManager.instance;

		// Uses GameManager's id, which Start keeps equal to selectStatusCharacter.
		send.send_EquipmentRemoveAll sendData = new send.send_EquipmentRemoveAll ( gameManager.selectStatusCharacter ) ;
		HttpManager httpManager = HttpManager.instance;
		httpManager.Post<send.send_EquipmentRemoveAll>( URL.EQUIPMENT_REMOVE_ALL, sendData, this.EquipmentRemoveAllCallback );
	}

	//装備はずし時のコールバック
	private void EquipmentRemoveAllCallback( string json )
	{
		DialogManager _dialogManager = DialogManager.instance;
		_dialogManager.waitDialog.Close();

		response.response_ChangeEquipment res;
		if ( !util.ResponseHelper.CheckResponse<response.response_ChangeEquipment>(json, out res, _dialogManager.modalDialog) )
		{
			return;
		}

		// If ChangeEquipment returns false, a write error is shown and the method stops before
		// playerUnit or the slots change.
		if ( !CharacterDatabase.ChangeEquipment( res ) )
		{
			_dialogManager.modalDialog.ErrorMessage( Dialog.ErrorType.WriteError, false, null);
			return ;
		}

		//データベースのアップデート
		playerUnit = res.trn_player_unit.update ;

		// The slots are cleared only after this message closes, in OnCloseEquipmentRemoveAll.
		_dialogManager.modalDialog.Message("全ての装備を外しました", string.Empty,  this.OnCloseEquipmentRemoveAll );
	}

	//はずした時のコールバック
	private void OnCloseEquipmentRemoveAll( int n )
	{
		//リストを初期化
		for ( enumChange ec = enumChange.ChangeWeapon_1 ; ec < enumChange.ChangeMax ; ec++ )
		{
			// Every slot is cleared locally to null, id 0 and no status type, instead of being
			// re-read from playerUnit.
			equipList[(int)( ec )] = null ;
			equipImageItem[(int)( ec )].gameObject.SetActive( false ) ;
			statusEquipButton[(int)( ec )].setInformation ( "装備なし", 0, ItemStatus.ItemStatusType.None ) ;
		}

		//装備一覧を戻す
		changeList.gameObject.SetActive( false ) ;
		tabLayout.gameObject.SetActive( true ) ;
		equipFrame.gameObject.SetActive( true) ;
		equipFrame.Refresh();
		returnButton.gameObject.SetActive( true ) ;
	}

}
