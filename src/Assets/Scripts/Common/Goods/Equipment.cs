/*
 * Holds one owned piece of equipment: the shared Goods fields plus rarity, training level and
 * count, six enchant slots, the holding character and a lock flag. The DataRow constructor lets
 * the Goods constructor read the shared columns first, then parses each extra column only when the
 * row has it, so absent columns stay 0. Name, GetEnchants and GetEnchantCounts derive display text
 * and slot data from these fields.
 */
using System.Data;

/// <summary>
/// 装備データ
/// </summary>
public class Equipment : Goods {
	/// <summary>
	/// レア度
	/// </summary>
	public int rare;

	/// <summary>
	/// 鍛錬値
	/// </summary>
	public int training_value;

	/// <summary>
	/// 鍛錬回数
	/// </summary>
	public int training_count;

	/// <summary>
	/// エンチャントキット１
	/// </summary>
	public int mst_enchant_id_1;
	
	/// <summary>
	/// エンチャントキット２
	/// </summary>
	public int mst_enchant_id_2;
	
	/// <summary>
	/// エンチャントキット３
	/// </summary>
	public int mst_enchant_id_3;
	
	/// <summary>
	/// エンチャントキット４
	/// </summary>
	public int mst_enchant_id_4;
	
	/// <summary>
	/// エンチャントキット５
	/// </summary>
	public int mst_enchant_id_5;
	
	/// <summary>
	/// エンチャントキット６
	/// </summary>
	public int mst_enchant_id_6;
	
	/// <summary>
	/// 所持キャラクターID
	/// </summary>
	public int trn_character_stack_id;

	/// <summary>
	/// ロック中かどうか
	/// </summary>
	public int isLock;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Equipment() {
	}

	/// <summary>
	/// データベースからデータを作る
	/// </summary>
	public Equipment( DataRow dr ) : base( dr ) {
		// A column that is present but blank or non-numeric makes int.Parse throw FormatException
		// instead of leaving the field at 0.
		if ( dr.ContainsKey( "rare" ) ) { rare = int.Parse( dr["rare"].ToString() ); }
		if ( dr.ContainsKey( "training_value" ) ) { training_value = int.Parse( dr["training_value"].ToString() ); }
		if ( dr.ContainsKey( "training_count" ) ) { training_count = int.Parse( dr["training_count"].ToString() ); }
		if ( dr.ContainsKey( "mst_enchant_id_1" ) ) { mst_enchant_id_1 = int.Parse( dr["mst_enchant_id_1"].ToString() ); }
		if ( dr.ContainsKey( "mst_enchant_id_2" ) ) { mst_enchant_id_2 = int.Parse( dr["mst_enchant_id_2"].ToString() ); }
		if ( dr.ContainsKey( "mst_enchant_id_3" ) ) { mst_enchant_id_3 = int.Parse( dr["mst_enchant_id_3"].ToString() ); }
		if ( dr.ContainsKey( "mst_enchant_id_4" ) ) { mst_enchant_id_4 = int.Parse( dr["mst_enchant_id_4"].ToString() ); }
		if ( dr.ContainsKey( "mst_enchant_id_5" ) ) { mst_enchant_id_5 = int.Parse( dr["mst_enchant_id_5"].ToString() ); }
		if ( dr.ContainsKey( "mst_enchant_id_6" ) ) { mst_enchant_id_6 = int.Parse( dr["mst_enchant_id_6"].ToString() ); }
		if ( dr.ContainsKey( "trn_character_stack_id" ) ) { trn_character_stack_id = int.Parse( dr["trn_character_stack_id"].ToString() ); }
		if ( dr.ContainsKey( "isLock" ) ) { isLock = int.Parse( dr["isLock"].ToString() ); }
	}

	/// <summary>
	/// 鍛錬値と装備名
	/// </summary>
	public string Name {
		get {
				// The training value is appended only when it is positive: name "Sword" with
				// training_value 3 gives "Sword +3", while 0 gives the bare name.
				return training_value > 0 ? name + " +" + training_value : name;
			}
	}

	/// <summary>
	/// 配列でエンチャントキットを取得
	/// </summary>
	public int[] GetEnchants {
		get {
			// A new array is built on each read in slot order 1 to 6, so writing to its elements
			// does not change the fields.
			return new int[] { mst_enchant_id_1, mst_enchant_id_2, mst_enchant_id_3, 
				mst_enchant_id_4, mst_enchant_id_5, mst_enchant_id_6  };
		}
			
	}

	/// <summary>
	/// エンチャントキットの数を取得
	/// </summary>
	public int GetEnchantCounts() {
		int count = 0;
		foreach(int mst_enchant_id in GetEnchants) {
			// A slot value of 0 counts as empty, so slots {5, 0, 7, 0, 0, 0} give 2.
			if(mst_enchant_id != 0) {
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// ロック状態かどうか
	/// </summary>
	public bool IsLock {
		// Only the value 1 reads as locked; 0, 2 or any other stored value reads as unlocked.
		get { return isLock == 1; }
	}

}
