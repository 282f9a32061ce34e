/*
 * Builds every server, site, store and asset URL the client uses by joining a base address to a
 * fixed path. Only ACCESSURL_GET takes its base from the GAME_SERVER_URL environment variable or
 * its built-in default. Every other property reads a static base that stays empty until SetUrl
 * stores it from an AccessUrl response, so reading an endpoint before SetUrl yields a bare
 * relative path such as "player/login". Each property rebuilds its string on every read, so a
 * later SetUrl call takes effect at once.
 */
using UnityEngine;
using System;

public class URL {

	// 設定: GAME_SERVER_URL (既定は本番のアドレス)
	private static string baseUrl { get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://web.game-api.example/api/"; } }



	// --- アクセアURL ---
	public static string ACCESSURL_GET {
		get {
			// The environment is read on every access, so changing GAME_SERVER_URL at run time
			// changes this URL, and an unset variable falls back to the default.
			return baseUrl + "accessurl/get";	
		}
	}




	
	// --- 各URL ---
	public static string PLAYER_REGISTER {
		get {
			return webUrl + "player/register";	
		}
	}
	
	public static string PLAYER_LOGIN {
		get {
			return webUrl + "player/login";	
		}
	}
	
	public static string PLAYER_SYNC {
		get {
			return webUrl + "player/sync";	
		}
	}
	
	public static string PLAYER_CHANGEOVER {
		get {
			return webUrl + "player/changeover";	
		}
	}

	
	public static string PLAYER_LOAD {
		get {
			return webUrl + "player/load";
		}
	}

	public static string PLAYER_PARTYWAIT {
		get {
			return webUrl + "player/party_wait";
		}
	}
		
	/// <summary>
	/// This is the base for account, shop, equipment, quest and most other calls, and SetUrl sets
	/// it from the AccessUrl web field.
	/// </summary>
	static private string webUrl 		= string.Empty;
	
	// --- キャラクター作成 ---
	public static string CHARACTERMAKING_MAKING {
		get {
			return webUrl + "charactermaking/making";	
		}
	}
	
	
	// --- ダンジョン ---
	static private string gameUrl 		= string.Empty;
	
	
	public static string DUNGEON_START {
		get {
			// Dungeon calls use gameUrl, which is a base separate from webUrl and is set from the
			// AccessUrl game field.
			return gameUrl + "dungeon/start";	
		}
	}
	
	public static string DUNGEON_RETRY {
		get {
			return gameUrl + "dungeon/retry";	
		}
	}
	
	public static string DUNGEON_FINISH {
		get {
			return gameUrl + "dungeon/finish";	
		}
	}
	
	public static string DUNGEON_GIVEUP {
		get {
			return gameUrl + "dungeon/giveup";	
		}
	}

	public static string DUNGEON_SHORTCUT_COST {
		get {
			return gameUrl + "dungeon/get_shortcut_cost";	
		}
	}

	public static string DUNGEON_SHORTCUT_FINISH {
		get {
			return gameUrl + "dungeon/shortcut_finish";
		}
	}



	// --- 冒険者の箱 ---
	public static string QUEST_INQUIRE {
		get {
			return webUrl + "questinquire/inquire";
		}
	}

	public static string QUEST_START {
		get {
			return webUrl + "queststart/start";
		}
	}

	public static string QUEST_DESTROY {
		get {
			return webUrl + "questdestroy/destroy";
		}
	}

	public static string QUEST_REWARD {
		get {
			return webUrl + "questreward/reward";
		}
	}


	
	// --- ボルタック商店 ---
	public static string BOLTACSHOP_BUY {
		get {
			return webUrl + "boltacshop/buy";
		}
	}
	
	public static string BOLTACSHOP_SELL {
		get {
			return webUrl + "boltacshop/sell";
		}
	}

    public static string SERVER_DATETIME
    {
        get
        {
            return webUrl + "time/currentdatetime";
        }
    }


	// --- 王室ショップ ---
	public static string ROYALSHOP_BUY {
		get {
			return webUrl + "royalshop/buy";
		}
	}

	public static string ROYALSHOP_BUY_ADVENTURE {
		get {
			return webUrl + "royalshop/buy_adeventure";
		}
	}





	// --- 装備 ---
	public static string EQUIPMENT_CHANGE {
		get {
			return webUrl + "equipment/equip";
		}
	}
	
	// --- 装備をすべてはずす ---
	public static string EQUIPMENT_REMOVE_ALL {
		get {
			return webUrl + "equipment/remove_all";
		}
	}



	// --- 捧げるウィンドウ ---
	public static string DEVOTION_DEVOTE {
		get {
			return webUrl + "devotion/devote";
		}
	}

	// --- 石化解除 ---
	public static string TEMPLEABNORMAL_TREATMENT {
		get {
			return webUrl + "templeabnormal/abnormal";
		}
	}
	
	// --- 蘇生 ---
	public static string TEMPLEABNORMAL_REVIVE {
		get {
			return webUrl + "templerevive/revive";
		}
	}

	
	// --- 鍛錬 ---
	public static string TRAINING {
		get {
			return webUrl + "training/training";
		}
	}

	
	// --- メッセージ ---
	public static string GET_MESSAGE {
		get {
			return webUrl + "messagebox/get_message";
		}
	}

	//プレゼント受け取り
	public static string PRESENT_RECEIVE{
		get{
			return webUrl + "messagebox/get_item";
		}
	}

	
	// --- エンチャント ---
	public static string ENCHANT_GRANT {
		get {
			return webUrl + "boltacenchantgrant/enchantgrant";
		}
	}

	
	
	// --- 魂（装備に付属） ---
	
	// 魂を学習（装備から魂を持ってくる）
	public static string SOUL_LEARN {
		get {
			return webUrl + "soul/learn";
		}
	}
	
	// 魂の合成
	public static string SOUL_COMPOSITE {
		get {
			return webUrl + "soul/composite";
		}
	}
	
	// 忘却（魂を取り除く）
	public static string SOUL_FORGET {
		get {
			return webUrl + "soul/forget";
		}
	}
	
	
	
	// --- おみくじ ---
	public static string GACHA_DO_SUMMON {
		get {
			return webUrl + "gacha/do_summon";
		}
	}
	
	
	
	// --- マイページ ---
	public static string MYPAGE_GET {
		get {
			return webUrl + "mypage/get";
		}
	}

	// ---女神の独立 ---
	public static string INDEPENDENCE {
		get {
			return webUrl + "gilgameshindependence/independence";
		}
	}

	// --- 冒険の証 ---
	public static string RECORD_GET {
		get {
			return webUrl + "record/get";
		}
	}

	// 邪王勲章インタビュー
	public static string HOBAKU {
		get
		{
			return webUrl + "hobaku/interview";
		}
	}

	// 攻勲ポイント
	public static string KOUKEN_GET {
		get
		{
			return webUrl + "kouken/get";
		}
	}



	// --- 課金 ---
	public static string PAYMENT_VERIFYRECIEPT_AND {
		get {
			// The Android and iPhone receipt checks are separate endpoints on the same webUrl
			// base.
			return webUrl + "payment/verify_receipt_android";
		}
	}
	public static string PAYMENT_VERIFYRECIEPT_IOS {
		get {
			return webUrl + "payment/verify_receipt_iphone";
		}
	}

	
	// --- マスター取得 ---
	public static string MASTER_GET {
		get {
			return webUrl + "master/get";	
		}
	}


	// --- 名前、クラン名の変更 ---
	public static string CHANGE_NAME {
		get {
			return webUrl + "player/naming";
		}
	}
	
	public static string CHANGE_CLAN {
		get {
			return webUrl + "player/clan_naming";
		}
	}

	// --- パスコード ---
	public static string REGISTER {
		get {
			return webUrl + "serial/register";
		}
	}


	// --- デバッグ ---
	public static string DEBUG_CHANGE_PLAYER_DATA {
		get {
			return webUrl + "debug/debug_change_player_data";
		}
	}

	public static string DEBUG_ITEM_MAKING {
		get {
			return webUrl + "testmaking/item_making";	
		}
	}
	
	//--- 各サイト---//
	static private string siteUrl 		= string.Empty;

	/// <summary>
	///    お知らせURL
	/// </summary>
	public static string INFORMATION {
		get {
			// The site pages join siteUrl, which is set from the AccessUrl site field.
			return siteUrl + "ingame/info";						
		}
	}

	/// <summary>
	/// ヘルプURL
	/// </summary>
	public static string HELP {
		get {
			return siteUrl + "ingame/help";						
		}
	}

	/// <summary>
	/// 規約URL
	/// </summary>
	public static string AGREEMENT {
		get {
			return siteUrl + "ingame/agreement";						
		}
	}

	/// <summary>
	/// 特定商取引法URL
	/// </summary>
	public static string TOKUSHOHO {
		get {
			// The #sctl fragment points to a section inside the agreement page, so this URL shares
			// that page's path.
			return siteUrl + "ingame/agreement/#sctl";						
		}
	}

	/// <summary>
	///    確率URL
	/// </summary>
	public static string PERCENTAGE {
		get {
			return siteUrl + "ingame/percentage";						
		}
	}

	/// <summary>
	///    サポートページURL
	/// </summary>
	public static string SUPPORT {
		get {
			return siteUrl + "ingame/support";						
		}
	}







	// --- 購入ページ ---
	static private string storeUrl 		= string.Empty;
	public static string STORE {
		get {
			// The value is returned as is, with no path appended, and it stays empty until SetUrl
			// stores the store field.
			return storeUrl;	
		}	
	}





	// --- アセットバンドルのパス ---
	static private string ASSET_BUNDLE = string.Empty;

	public static string GetLoadingDataPath {
		get {
			// The yyyyMMddHHmmss stamp in the query changes every second, so requests made in
			// different seconds use different URLs; the stamp uses local time.
			return ASSET_BUNDLE + "loading/loadingData.txt?" + DateTime.Now.ToString( "yyyyMMddHHmmss" );
		}
	}
	public static string GetLoadingImagePath( string fileName ) {
		// fileName is appended without escaping, so it has to be a valid URL path segment already.
		return ASSET_BUNDLE + "loading/" + fileName;
	}
	
	public static string GetContinueImagePath( string fileName ) {
		return ASSET_BUNDLE + "continue/" + fileName;
	}
	
	public static string GetAssetBundlePath {
		get {
			
			// The android folder is always appended, whatever platform runs the code, giving the
			// resource base plus "android/".
			string dataPath = ASSET_BUNDLE;
			
			// Android
			dataPath += "android";
			
			dataPath += "/";
			return dataPath;
		}
	}
	
	public static void SetUrl( response.AccessUrl url ) {
		// All five bases are replaced together, and because each property reads them at call time,
		// no stored URL needs refreshing.
		webUrl 		= url.web;
		gameUrl 	= url.game;
		siteUrl		= url.site;
		storeUrl 	= url.store;
		ASSET_BUNDLE = url.resource;
	}
}
