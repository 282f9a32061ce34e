/*
 * Holds the player's profile and currencies: names, free and paid RG, adventure points, game
 * coins, the highest quest order number and the remaining storage. SetDataRow overwrites every
 * field from one row without any ContainsKey check, so every column has to be present and each
 * numeric one has to be parseable.
 */
using UnityEngine;
using System.Data;

namespace common {
	public class Player 	{
		
		/// <summary>
		/// プレーヤー名
		/// </summary>
		public string name { get; set; }
		
		/// <summary>
		/// クラン名
		/// </summary>
		public string clan_name { get; set; }
		
		/// <summary>
		/// 無償課金通貨
		/// </summary>
		public int free_rg { get; set; }
		
		/// <summary>
		/// 有償通貨
		/// </summary>
		public int charge_rg { get; set; }
		
		/// <summary>
		/// 冒険ポイント
		/// </summary>
		public int adventure_point { get; set; }

		/// <summary>
		/// おいちょかぶこイン
		/// </summary>
		public long game_coin { get; set; }
		
		/// <summary>
		/// 冒険者の箱の最大注文番号
		/// </summary>
		public int max_quest_order_number { get; set; }
		
		/// <summary>
		/// 武器ソウルの所持限界まで残っている数
		/// </summary>
		public int max_storage_value { get; set; }
		
		/// <summary>
		/// RG
		/// </summary>
		public int RG {
			// The total spendable RG is the sum of both kinds, so 30 free plus 70 paid gives 100.
			get { return free_rg + charge_rg; }
		}
		
		public Player() {
			name = string.Empty;
			clan_name = string.Empty;
			free_rg = 0;
			charge_rg = 0;
			adventure_point = 0;
			game_coin = 0;
			max_quest_order_number = 0;
			max_storage_value = 0;
		}
		public void SetDataRow( DataRow dr ) {
			name = dr["name"].ToString();
			clan_name = dr["clan_name"].ToString();
			free_rg = int.Parse( dr["free_rg"].ToString() );
			charge_rg = int.Parse( dr["charge_rg"].ToString() );
			adventure_point = int.Parse( dr["adventure_point"].ToString() );
			game_coin = long.Parse( dr["game_coin"].ToString() );
			max_quest_order_number = int.Parse( dr["max_quest_order_number"].ToString() );
			max_storage_value = int.Parse( dr["max_storage_value"].ToString() );
		}
	}
}
