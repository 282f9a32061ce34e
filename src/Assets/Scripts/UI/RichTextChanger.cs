/*
 * Turns <<...>> markup into Unity rich text. Change collects each distinct <<...>> match and
 * builds a replacement for it. When DATA(...) yields text, that text may be wrapped in a color tag
 * from COLOR(name) and a size tag from SIZE(...). When it yields no text, IMAGE(id) becomes a
 * split marker if images are enabled; otherwise the match is removed. Example:
 * <<DATA(10)COLOR(red)>> becomes <color=#cc0033>10</color>.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class RichTextChanger
{
    public const string DEF_SPLITTER = "-split-";
    public const string DEF_IMAGETAG = "IMAGE:";

	static readonly Dictionary<string, string> ColorPalette = new Dictionary<string, string>(){
		{ "black"      , "#000000" },
		{ "blue1"      , "#6699ff" },
		{ "blue2"      , "#c1b6ff" },
		{ "green"      , "#99cc66" },
		{ "green1"     , "#99cc66" },
		{ "grey"       , "#999999" },
		{ "grey1"      , "#bbbbbb" },
		{ "grey2"      , "#dddddd" },
		{ "orange"     , "#ff6600" },
		{ "pink1"      , "#cc3399" },
		{ "pink2"      , "#ffb6c1" },
		{ "purple"     , "#cc00ff" },
		{ "purple1"    , "#9900ff" },
		{ "purple2"    , "#9966cc" },
		{ "red"        , "#cc0033" },
		{ "red1"       , "#cc3333" },
		{ "yellow"     , "#ffcc00" },
		{ "yellow1"    , "#ffaa00" },
		{ "yellow2"    , "#ffff66" },
		{ "white"      , "#ffffff" }
	};

    private static Dictionary<string, int> cc;

	public static string Change(string srcText, bool use_image_exchange = false, int fontSize = 0)
	{
		//<<の間をすべて置き換える
		Dictionary<string, string> converts = new Dictionary<string, string>();


		// Lazy match, so each <<...>> stops at the first closing >>; repeated keys are converted
		// once and replaced everywhere afterwards.
		var matches = Regex.Match(srcText, @"<<.*?>>", RegexOptions.IgnoreCase);
		while (matches.Success) {
			string key = matches.Value;
			if (!converts.ContainsKey(key)) {
				//文字列正規変換
				string exchangeText = GetExchangeData(key);
				// An empty DATA() or a key without DATA counts as no text and goes to the image
				// branch.
				if(!string.IsNullOrEmpty(exchangeText)) {
                    string colorData = GetExchangeColor(key);
                    // The regexes ignore case, but palette keys are looked up case-sensitively, so
                    // only names spelled as listed get a color.
                    if(ColorPalette.ContainsKey(colorData)) {
                        exchangeText = string.Format("<color={1}>{0}</color>", exchangeText,ColorPalette[colorData]);
                    }
                    // Size tags are applied only when the caller gives a font size above zero.
                    if(fontSize > 0) {
                        string sizeData = GetExchangeSize(key);
                        sizeData = ExchangeSizeText(sizeData, fontSize);
                        if (!string.IsNullOrEmpty(sizeData)) {
                            exchangeText = string.Format("<size={1}>{0}</size>", exchangeText, sizeData);
                        }
                    }
                    converts[key] = exchangeText;
				} else {
					// 画像
					exchangeText = GetExchangeImage(key);
					if (use_image_exchange && !string.IsNullOrEmpty(exchangeText)) {
						converts[key] = exchangeText;
					} else {
						// Keys with neither text nor an enabled image are removed from the output.
						converts[key] = string.Empty;
					}
				}
			}
			matches = matches.NextMatch();
		}

		//置き換え文字列適用
		string resultText = srcText;
		foreach (KeyValuePair<string,string> convert in converts) {
			resultText= resultText.Replace(convert.Key, convert.Value);
		}

		return resultText;
	}
    private static string GetExchangeColor(string srcText) {
        // Only the first COLOR(...) in the key counts; the loop returns on its first pass.
        var matches = Regex.Match(srcText, @"COLOR\([^\(]*\)", RegexOptions.IgnoreCase);
        while (matches.Success) {
            string matchText = matches.Value;
            return Regex.Replace(matchText, @".*?COLOR\((?<inner_data>[^\(]*)\).*", "${inner_data}", RegexOptions.IgnoreCase);
        }
        return string.Empty;
    }
    static string GetExchangeData(string srcText) {
        // Returns the text between DATA( and the closing parenthesis of the match; empty when
        // there is no DATA(.
        var matches = Regex.Match(srcText, @"DATA\(.*?(\(.*?\).*)*\)", RegexOptions.IgnoreCase);
        while(matches.Success) {
            string matchText = matches.Value;
            return Regex.Replace(matchText, @"^DATA\((?<inner_data>.*)\)", "${inner_data}", RegexOptions.IgnoreCase);
        }
        return string.Empty;
    }
    static string GetExchangeImage(string srcText) {
        var matches = Regex.Match(srcText, @"IMAGE\([^\(]*\)", RegexOptions.IgnoreCase);
        while (matches.Success) {
            string matchText = matches.Value;
            string ID = Regex.Replace(matchText, @".*?IMAGE\((?<inner_data>[^\(]*)\).*", "${inner_data}", RegexOptions.IgnoreCase);
            // Example: IMAGE(12) gives -split-IMAGE:12-split-.
            return string.Format("{0}{1}{2}{0}", DEF_SPLITTER, DEF_IMAGETAG, ID);
        }
        return string.Empty;
    }

    /// <summary>
    /// Three fixed scale values become integer sizes from fontSize, e.g. 0.8 with 30 gives 24 and
    /// 1.05 with 25 gives 26 after truncation. Any other value is passed through as the size text.
    /// </summary>
    static string ExchangeSizeText(string srcText, int fontSize) {
        if(fontSize <= 0) return string.Empty;
        if(srcText == "0.6") {
            return ((fontSize * 60) / 100).ToString();
        } else if(srcText == "0.8") {
            return ((fontSize * 80) / 100).ToString();
        } else if(srcText == "1.05") {
            return ((fontSize * 105) / 100).ToString();
        }
        return srcText;
    }

    private static string GetExchangeSize(string srcText) {
        var matches = Regex.Match(srcText, @"SIZE\([^\(]*\)", RegexOptions.IgnoreCase);
        while (matches.Success) {
            string matchText = matches.Value;
            return Regex.Replace(matchText, @".*?SIZE\((?<inner_data>[^\(]*)\).*", "${inner_data}", RegexOptions.IgnoreCase);
        }
        return string.Empty;
    }

}
