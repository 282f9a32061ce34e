/*
 * User-facing dialog texts kept as string constants, grouped as shortage warnings for currencies,
 * passes and stock, then success and error notices for presents, name and birthday input, transfer
 * IDs, purchases and sorties.
 */
using UnityEngine;

public class DialogMessage
{
    public const string LACK_GOLD = "金貨が不足しています";

    public const string LACK_SILVER = "銀貨が不足しています";

    public const string LACK_COIN = "銭貨が不足しています";

    public const string LACK_TEGATA = "通行手形が不足しています";

    public const string LACK_STOCK = "在庫がありません";

    /// <summary>
    /// ASSET BUNDLE 読み込み失敗
    /// </summary>
    public const string ERROR_ASSET_BUNDLE = "リソース読み込み中にエラーが発生しました\nタイトル画面から\n[データ同期]＞[全て同期を行う]\nをお試しください";

    public const string CHANGE_SEASON = "貢献ポイントのシーズンが切り替わりました";

    public const string PRESENT_GET = "贈物を受け取りました";

    public const string ERROR_PRESENT_GET = "贈物を受け取れませんでした";

    public const string ERROR_INPUT_NAME = "入力された文字は不正です";

    public const string ERROR_TABOO_NAME = "使用できない文字が含まれています\n再度入力を行ってください";

    public const string ERROR_INPUT_BIRTH = "入力した誕生日が不正です";

    public const string ERROR_CHANGE_OVER = "引き継ぎIDが違います";

    /// <summary>
    /// The embedded \n line breaks split the notice over two lines, and its second line tells the
    /// player that a tap returns them to the title screen.
    /// </summary>
    public const string CHANGE_DATE = "日付が変わりました\nタップでタイトル画面へ戻ります";

    public const string ERROR_PURCHASE = "課金処理中にエラーが発生しました";

    public const string ERROR_DUNGEON = "戦場に出撃できませんでした";
}
