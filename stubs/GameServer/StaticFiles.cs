// Stand-in of the game's server: the files it serves under /res/ (asset bundles, tutorial script, loading tips).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace GameServer
{
	public static class StaticFiles
	{
		// TutorialSlideScene が読むスクリプト: 1 行 1 コマンド, タブ区切り, 改行は LF
		public const string TutorialData =
			"load\t1\n" +
			"show\t1\t1\t0,-400,640,120\n" +
			"preload\t2\n" +
			"show\t1\t2\t0,-400,640,120\n" +
			"wait\n" +
			"show\t2\t1\t0,-400,640,120\n" +
			"end";

		// LoadingTips が読む: id \t file \t title \t message
		public const string LoadingData =
			"1\ttips1.png\t冒険の心得\t仲間を集めてパーティを組もう。<br>迷宮の奥には宝が眠っている。\n" +
			"2\ttips2.png\t寺院\t傷ついた仲間は寺院で治療しよう。\n";

		private static byte[] Names(string prefix, params string[] tables)
		{
			IEnumerable<string> names = tables.SelectMany(table => Master.Table(table)).Select(row => "assets/" + prefix + row["asset_bundle_id"] + ".png").Distinct();
			return Encoding.UTF8.GetBytes(string.Join("\n", names));
		}

		// path is what follows /res/ (no query); null means 404
		public static byte[] Get(string path)
		{
			if (path == "android/tutorial/tutorial_data.unity3d")
			{
				return Encoding.UTF8.GetBytes(TutorialData);
			}
			// アイコンのバンドルは中の画像の名前を一行ずつ並べる (AssetBundleLoader が番号を読む)
			if (path == "android/chara/icon/chara_icon.unity3d")
			{
				return Names("chara_icon_", "mst_character");
			}
			if (path == "android/icon/icon.unity3d")
			{
				return Names("icon_", "mst_weapon", "mst_guard", "mst_accessory", "mst_item");
			}
			if (path.StartsWith("android/") && path.EndsWith(".unity3d"))
			{
				return Encoding.UTF8.GetBytes("asset bundle " + path.Substring(8, path.Length - 8 - 8));
			}
			if (path == "loading/loadingData.txt")
			{
				return Encoding.UTF8.GetBytes(LoadingData);
			}
			if ((path.StartsWith("loading/") || path.StartsWith("continue/")) && path.IndexOf('/') == path.LastIndexOf('/') && !path.EndsWith("/"))
			{
				return Encoding.UTF8.GetBytes("image " + path);
			}
			return null;
		}
	}
}
