/*
 * Shared game-wide definitions in the def namespace. GameSystem holds the long-press time, the app
 * name, the three currency colors with helpers that turn them into Color values or rich text, the
 * sort-label constants, the iTween hashtables for window open and close, and a few Color presets.
 * GetSortPreset assembles the sort labels into a fixed, ordered list for each list screen.
 * NavigatorData maps each NavigatorPlace to the NavigatorContent values listed for it. Nothing
 * here holds runtime state beyond static tables that are filled once at type initialization.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;

namespace def
{
    /// <summary>
    /// Static-only holder for UI constants and small lookups; it is never instantiated in the shown
    /// code.
    /// </summary>
    public class GameSystem
    {
		/// <summary>
		/// 長押し認識時間
		/// </summary>
        public const float LONG_TOUCH_DURATION = 0.3f;

		/// <summary>
		/// アプリケーション名
		/// </summary>
		public static readonly string ApplicationName = "サムライスキーマ";

        /// <summary>
        /// 使用する通貨の種類
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<CoinType, string> COIN_COLOR_DICT = new System.Collections.Generic.Dictionary<CoinType, string>()
        {
            { CoinType.rg, "#e7bd2c"},
            { CoinType.adventure_point, "#afafb0"},
            { CoinType.game_coin, "#975029"}
        };

        /// <summary>
        /// ソート名一覧
        /// </summary>
        public const string SORT_PARTY = "部隊";
        /// <summary>
        /// Sort labels are plain display strings, and GetSortPreset reuses the same constant in
        /// several presets, so renaming one changes every list that shows it.
        /// </summary>
        public const string SORT_RARE = "レア";
        public const string SORT_LEVEL = "レベル";
        public const string SORT_NEW = "入手";
        public const string SORT_HP = "体力";
        public const string SORT_STR = "撃剣";
        public const string SORT_VIT = "防御";
        public const string SORT_DEX = "銃術";
        public const string SORT_PIE = "医術";
        public const string SORT_AGI = "俊敏";
        public const string SORT_INT = "学識";
        public const string SORT_LUK = "命運";
        public const string SORT_SKILL = "スキル";
        public const string SORT_BLACK_SMITH = "鍛錬";
        public const string SORT_ENCHANT = "改良";
        /// <summary>
        /// SORT_PRODUCT heads only the MstGoods and MstWeapons presets, where it serves as the
        /// default ordering entry.
        /// </summary>
        public const string SORT_PRODUCT = "デフォルト";
        public const string SORT_PRICE = "価格";
        /// <summary>
        /// The high/low price pair appears only in the Mst presets, while the Trn presets use the
        /// single SORT_PRICE label instead.
        /// </summary>
        public const string SORT_PRICE_HIGH = "価格高";
        public const string SORT_PRICE_LOW = "価格低";
        public const string SORT_ATTACK = "攻撃力";
        public const string SORT_ATTACK_COUNT = "攻撃回数";
        public const string SORT_HIT = "命中";
        /// <summary>
        /// The two resistance labels and SORT_EVASION_RATE are used only by the goods presets, and
        /// the attack labels only by the weapon presets.
        /// </summary>
        public const string SORT_PHYSICAL_DEFENCE = "撃剣耐性";
        public const string SORT_MAGIC_DEFENCE = "砲撃耐性";
        public const string SORT_EVASION_RATE = "回避率";

        /// <summary>
        /// 大修羅場シリーズID
        /// </summary>
        public static readonly int[] DUNGEON_SERIES_IDS =
        {
            1001,
            1011,
            1021,
            1031,
            1041,
            1051,
            1061,
            1071,
            1081,
            1091
        };

        /// <summary>
        /// Debug.isDebugBuild is true in the editor and in development builds, so those always
        /// report the fixed string, while release builds report Application.version from the player
        /// settings.
        /// </summary>
        public static string Version()
        {
            if (Debug.isDebugBuild)
            {
                return "1.1.0";
            }
            return Application.version;
        }

        /// <summary>
        /// Looks up the hex string for the coin type and parses it. A coin type missing from
        /// COIN_COLOR_DICT throws KeyNotFoundException from the indexer, because only rg,
        /// adventure_point and game_coin have entries.
        /// </summary>
        public static Color GetCoinColor(CoinType coinType)
        {
            Color color;
            // TryParseHtmlString accepts "#rrggbb" strings like the dictionary values; if a value
            // failed to parse, the method falls back to opaque white instead of returning the
            // default Color.
            if(!ColorUtility.TryParseHtmlString(COIN_COLOR_DICT[coinType], out color))
            {
                return COLOR_NORMAL;
            }
            return color;
        }

        public static string GetCoinHtmlString(CoinType coinType)
        {
            // Returns the raw "#rrggbb" text, for callers that build their own rich-text tags; it
            // throws for unlisted coin types just as GetCoinColor does.
            return COIN_COLOR_DICT[coinType];
        }

        /// <summary>
        /// Wraps the amount in a Unity rich-text color tag. For CoinType.rg and 500 the result is
        /// "&lt;color=#e7bd2c&gt;" + 500.ToCommaFormat() + "&lt;/color&gt;", and the label needs
        /// rich text enabled to render the color.
        /// </summary>
        public static string GetCoinRichText(CoinType coinType, int coin)
        {
            var richText = "<color=";
            richText += COIN_COLOR_DICT[coinType] + ">";
            richText += coin.ToCommaFormat() + "</color>";
            return richText;
        }

        /// <summary>
        /// Each call builds a new array, so callers may sort or change the result without affecting
        /// later calls. The array order is the order the labels are listed in.
        /// </summary>
        public static string[] GetSortPreset(SortPreset sortPreset)
        {
            switch(sortPreset)
            {
                // Character is the only preset with SORT_PARTY first; PictureBook is the same list
                // without it.
                case SortPreset.Character:
                    return new string[]
                    {
                        SORT_PARTY,
                        SORT_RARE,
                        SORT_LEVEL,
                        SORT_NEW,
                        SORT_HP,
                        SORT_STR,
                        SORT_VIT,
                        SORT_DEX,
                        SORT_PIE,
                        SORT_AGI,
                        SORT_INT,
                        SORT_LUK,
                        SORT_SKILL
                    };
                case SortPreset.PictureBook:
                    return new string[]
                    {
                        SORT_RARE,
                        SORT_LEVEL,
                        SORT_NEW,
                        SORT_HP,
                        SORT_STR,
                        SORT_VIT,
                        SORT_DEX,
                        SORT_PIE,
                        SORT_AGI,
                        SORT_INT,
                        SORT_LUK,
                        SORT_SKILL
                    };
                // Trn presets list owned items with a single price label, whereas the Mst presets
                // below add SORT_PRODUCT and split price into low and high.
                case SortPreset.TrnGoods:
                    return new string[]
                    {
                        SORT_RARE,
                        SORT_PRICE,
                        SORT_PHYSICAL_DEFENCE,
                        SORT_MAGIC_DEFENCE,
                        SORT_EVASION_RATE
                    };
                case SortPreset.MstGoods:
                    return new string[]
                    {
                        SORT_PRODUCT,
                        SORT_PRICE_LOW,
                        SORT_PRICE_HIGH,
                        SORT_RARE,
                        SORT_PHYSICAL_DEFENCE,
                        SORT_MAGIC_DEFENCE,
                        SORT_EVASION_RATE
                    };
                case SortPreset.TrnWeapons:
                    return new string[]
                    {
                        SORT_RARE,
                        SORT_PRICE,
                        SORT_ATTACK,
                        SORT_ATTACK_COUNT,
                        SORT_HIT,
                    };
                case SortPreset.MstWeapons:
                    return new string[]
                    {
                        SORT_PRODUCT,
                        SORT_PRICE_LOW,
                        SORT_PRICE_HIGH,
                        SORT_RARE,
                        SORT_ATTACK,
                        SORT_ATTACK_COUNT,
                        SORT_HIT,
                    };
                // The Equip variants are the Trn lists with the price label removed.
                case SortPreset.TrnGoodsEquip:
                    return new string[]
                    {
                        SORT_RARE,
                        SORT_PHYSICAL_DEFENCE,
                        SORT_MAGIC_DEFENCE,
                        SORT_EVASION_RATE
                    };
                case SortPreset.TrnWeaponsEquip:
                    return new string[]
                    {
                        SORT_RARE,
                        SORT_ATTACK,
                        SORT_ATTACK_COUNT,
                        SORT_HIT,
                    };
            }

            // Any SortPreset without a case gets an empty array rather than null, so callers can
            // iterate it without a null check.
            return new string[] { };
        }

		/// <summary>
		/// OpenWindow
		/// </summary>
		public static readonly Hashtable OPEN_ANIME_HASH = new Hashtable()
        {
            { "x", 1 },
            { "y", 1 },
            { "z", 1 },
            { "time", 0.36f },
            { "easeType", iTween.EaseType.spring }
        };

		/// <summary>
		/// CloseWindow
		/// </summary>
		public static readonly Hashtable CLOSE_ANIME_HASH = new Hashtable()
        {
            { "x", 0 },
            { "y", 0 },
            { "time", 0.22f}
        };
        /// <summary>
        /// Opaque white, which GetCoinColor also returns when parsing fails.
        /// </summary>
        public static readonly Color COLOR_NORMAL = new Color(1, 1, 1, 1);
        /// <summary>
        /// Opaque grey at 40% brightness, for dimming.
        /// </summary>
        public static readonly Color COLOR_GREY_DOWN = new Color(0.4f,0.4f,0.4f, 1f);
        /// <summary>
        /// White with zero alpha, which makes the colored element fully invisible.
        /// </summary>
        public static readonly Color COLOR_TRANSPARENCY = new Color(1, 1, 1,0);
    }

    /// <summary>
    /// Static lookup table only; no methods are defined on it.
    /// </summary>
    public class NavigatorData
    {
        /// <summary>
        /// For each NavigatorPlace it lists the NavigatorContent values tied to that place.
        /// Beginner1 to Beginner6 list only Normal. PartyWait, PartyDungeon and PartyReturn appear
        /// only under Party. Indexing a place that has no key throws, and the field is public,
        /// static and not readonly, so any code can replace or edit the table.
        /// </summary>
        public static System.Collections.Generic.Dictionary<NavigatorPlace, NavigatorContent[]> termsDict = new System.Collections.Generic.Dictionary<NavigatorPlace, NavigatorContent[]>()
        {
            { NavigatorPlace.Start, new NavigatorContent[] {
                NavigatorContent.Normal,
                NavigatorContent.ReturnSingle,
                NavigatorContent.ReturnMulti,
                NavigatorContent.AbnormalMember,
                NavigatorContent.Present,
                NavigatorContent.Comeback,
                NavigatorContent.Continuation,
                NavigatorContent.Period,
                NavigatorContent.FirstLogin,
                NavigatorContent.Birthday
            } },
            { NavigatorPlace.MyPage, new NavigatorContent[] {
                NavigatorContent.Normal,
                NavigatorContent.ReturnSingle,
                NavigatorContent.ReturnMulti,
                NavigatorContent.AbnormalMember,
                NavigatorContent.Present,
                NavigatorContent.Comeback,
                NavigatorContent.Continuation,
                NavigatorContent.PartyMember,
                NavigatorContent.NotPartyMemberCharacterStack,
                NavigatorContent.NotCharacterStack,
                NavigatorContent.WordsMe,
                NavigatorContent.WordsOther,
                NavigatorContent.NaviSkill,
                NavigatorContent.NotNaviSkill,
                NavigatorContent.QuestClear,
                NavigatorContent.NaviEquipment,
                NavigatorContent.NotStack,
                NavigatorContent.NaviNotEquipmentNotStack,
                NavigatorContent.NaviNotEquipmentOtherEquipment,
                NavigatorContent.EquipmentTraining,
                NavigatorContent.EquipmentTrainingMax,
                NavigatorContent.NaviDeadFlg,
                NavigatorContent.NaviLevelLess,
                NavigatorContent.NaviLevelMore,
                NavigatorContent.Period,
                NavigatorContent.FirstLogin,
                NavigatorContent.Birthday
            } },
            { NavigatorPlace.Party, new NavigatorContent[] {
                NavigatorContent.Normal,
                NavigatorContent.PartyMember,
                NavigatorContent.NotPartyMemberCharacterStack,
                NavigatorContent.NotCharacterStack,
                NavigatorContent.WordsMe,
                NavigatorContent.WordsOther,
                NavigatorContent.NaviSkill,
                NavigatorContent.NotNaviSkill,
                NavigatorContent.QuestClear,
                NavigatorContent.NaviEquipment,
                NavigatorContent.NotStack,
                NavigatorContent.NaviNotEquipmentNotStack,
                NavigatorContent.NaviNotEquipmentOtherEquipment,
                NavigatorContent.EquipmentTraining,
                NavigatorContent.EquipmentTrainingMax,
                NavigatorContent.NaviDeadFlg,
                NavigatorContent.NaviLevelLess,
                NavigatorContent.NaviLevelMore,
                NavigatorContent.PartyWait,
                NavigatorContent.PartyDungeon,
                NavigatorContent.PartyReturn,
                NavigatorContent.Period,
                NavigatorContent.FirstLogin,
                NavigatorContent.Birthday
            } },
            { NavigatorPlace.Beginner1, new NavigatorContent[] {
                NavigatorContent.Normal
            } },
            { NavigatorPlace.Beginner2, new NavigatorContent[] {
                NavigatorContent.Normal
            } },
            { NavigatorPlace.Beginner3, new NavigatorContent[] {
                NavigatorContent.Normal
            } },
            { NavigatorPlace.Beginner4, new NavigatorContent[] {
                NavigatorContent.Normal
            } },
            { NavigatorPlace.Beginner5, new NavigatorContent[] {
                NavigatorContent.Normal
            } },
            { NavigatorPlace.Beginner6, new NavigatorContent[] {
                NavigatorContent.Normal
            } },
            { NavigatorPlace.GachaShop, new NavigatorContent[] {
                NavigatorContent.Normal,
                NavigatorContent.Comeback,
                NavigatorContent.Period,
                NavigatorContent.FirstLogin,
                NavigatorContent.Birthday
            } },
            { NavigatorPlace.Shop, new NavigatorContent[] {
                NavigatorContent.Normal,
                NavigatorContent.Comeback,
                NavigatorContent.Period,
                NavigatorContent.FirstLogin,
                NavigatorContent.Birthday
            } },
            { NavigatorPlace.Temple, new NavigatorContent[] {
                NavigatorContent.Normal,
                NavigatorContent.AbnormalMember,
                NavigatorContent.Comeback,
                NavigatorContent.Period,
                NavigatorContent.FirstLogin,
                NavigatorContent.Birthday
            } },
            { NavigatorPlace.Quest, new NavigatorContent[] {
                NavigatorContent.Normal,
                NavigatorContent.Comeback,
                NavigatorContent.QuestClear,
                NavigatorContent.Period,
                NavigatorContent.FirstLogin,
                NavigatorContent.Birthday
            } }
        };
    }
}
