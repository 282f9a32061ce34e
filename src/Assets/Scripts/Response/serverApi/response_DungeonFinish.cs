/*
 * Dungeon finish response holding an array of dungeon_result entries. Each entry is a Reward
 * extended with party changes, capture lists, summary statistics and kouken data, and the smaller
 * classes below describe the nested shapes. Statistics in result_data and related classes arrive
 * as strings and must be parsed by the reader. IsSeasonChange looks at the first result only.
 */
using System;
using trn;

namespace response
{
	[Serializable]
	public class response_DungeonFinish : response.ResponseBase
	{
		public	dungeon_result[]  dungeon_result;

		/// <summary>
		/// Reads only dungeon_result[0], so the array must be non-null and non-empty. A null entry,
		/// a null kouken or an empty flag each return false. Otherwise the flag text is parsed with
		/// int.Parse, which throws on non-numeric text, and the resulting integer is passed to
		/// ToBool.
		/// </summary>
		public bool IsSeasonChange
		{
			get
			{
				var result = dungeon_result[0];
				if (result == null) return false;
				var kouken = result.kouken;
				if (kouken == null) return false;
				if (string.IsNullOrEmpty(kouken.season_change_flg)) return false;
				return int.Parse(kouken.season_change_flg).ToBool();
			}
		}
	}
	[Serializable]
	public class dungeon_result : Reward 
	{
		/// <summary>
		/// Values 4 and 5 have no member. Every member has an explicit number, so reordering
		/// members does not change their values.
		/// </summary>
		public enum ReasonType
		{
			Error       = 0,
			Complete    = 1,
			AllDead     = 2,
			Retire      = 3,
			Revovery_6  = 6,
			Recovery    = 7,
		}

		public CharacterStack		party_character;                    // パーティキャラクター
		/// <summary>
		/// This field and capture_stack below share the capture_stack type under different JSON
		/// keys, and each is filled from its own key.
		/// </summary>
		public	capture_stack       character_stack;                    // キャプチャスタック
		public	result_data         result_data;                        // リザルトデータ
		public	trn_Party           trn_party;                          // パーティ
		public string				drop_item_string;			        // ドロップ品
		public capture_stack 		capture_stack;						// キャプチャスタック
	    public stack_kouken         kouken;                             // 騎士道
	}

    [Serializable]
    public class stack_kouken
    {
        public string               get_kouken_point;                   // 獲得騎士道ポイント
        public trn_DungeonKouken    trn_dungeon_kouken;                 // 騎士道ログ
        public string               kouken_point;                       // 現在の騎士道ポイント
        public int                  beginner_flg;                       // 期間外受け取りフラグ
        public string season_change_flg;                    // 競技時期切り替えフラグ
    }
    
    [Serializable]
	public class stack_common 
	{
		public stack_common_item add;
		public stack_common_item update;
		public stack_common_item delete;
	}

	[Serializable]
	public class stack_common_item
	{
		public	string	item;
	}

	[Serializable]
	public class move_player_data 
	{
		public	string	game_coin;
		public	string	free_rg;
		public	string	charge_rg;
		public	string	adventure_point;
	}

	[Serializable]
	public class capture_stack
	{
		public getCaptureStack[] add;
	}
	[Serializable]
	public class getCaptureStack
	{
		public string	trn_hobaku_id;
		public string	mst_character_id;
		public string	name;
		public string	words;
		public string	state;
	}

	[Serializable]
	public class monster_book
	{
		public monster_book_add_item[]		add;
	}
    
    [Serializable]
    public class level_up_list
    {
        public string trn_character_stack_id;
        public string before_level;
        public string current_level;
    }
    
    [Serializable]
	public class monster_book_add_item
	{
		public	string	id;
		public	string	mst_monster_id;
		public	string	count;
		public	string	knowledge_rate;
		public	string	view_flg;
	}
    
    [Serializable]
    public class stack_dungeon_item
    {
        public string mst_dungeon_id;
        public string start_datetime;
        public string end_datetime;
        public string id;
    }
    
    [Serializable]
    public class result_data
    {
        public string reason_no;						// 0=エラー,1=完走,2=全滅,3=帰還
		public string result_rank;						// 結果ランク
		public string sum_gold;							// 発見コイン
		public string sum_exp;							// 獲得経験値
		public string floor_num;						// 攻略フロア
		public string trap_count;						// トラップ解除
		public string live_num;							// 生存人数
		public string dead_num;							// 戦闘不能人数
		public string abnormal_num;						// 状態異常人数
		public string drop_item_num;					// 発見アイテム数
		public string monster_num;						// モンスター討伐数
		public string book_num;							// モンスターブック討伐数
		public level_up_list[]	level_up_list;		// レベルアップリスト
    }
}
