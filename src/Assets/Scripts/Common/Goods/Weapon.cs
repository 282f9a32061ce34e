using System.Data;

public class Weapon : Equipment {

	/// <summary>
	/// 魂カテゴリ
	/// </summary>
	public int category;

	/// <summary>
	/// 最小攻撃力
	/// </summary>
	public int min_power;

	/// <summary>
	/// 最大攻撃力
	/// </summary>
	public int max_power;

	/// <summary>
	/// 攻撃回数
	/// </summary>
	public int attack_count;

	/// <summary>
	/// 命中
	/// </summary>
	public int hit;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Weapon() {
		// Set after the base constructors have run, so this is the type the object ends up with.
		goodsType = def.GoodsType.Weapon;
	}

	/// <summary>
	/// DataRowから作成する
	/// </summary>
	public Weapon( DataRow dr ) : base( dr ) {
		// Assigned after base(dr), so it takes precedence over anything the base constructor set.
		goodsType = def.GoodsType.Weapon;
		if ( dr.ContainsKey( "category" ) ) { category = int.Parse( dr["category"].ToString() ); }
		if ( dr.ContainsKey( "min_power" ) ) { min_power = int.Parse( dr["min_power"].ToString() ); }
		if ( dr.ContainsKey( "max_power" ) ) { max_power = int.Parse( dr["max_power"].ToString() ); }
		if ( dr.ContainsKey( "attack_count" ) ) { attack_count = int.Parse( dr["attack_count"].ToString() ); }
		if ( dr.ContainsKey( "hit" ) ) { hit = int.Parse( dr["hit"].ToString() ); }
	}

	/// <summary>
	/// ダメージ(例:1～2)
	/// </summary>
	public string Power {
		// Example: min 10 and max 15 give "10～15". The order of the two values is not checked.
		get { return min_power + "～" + max_power; }
	}

}
