/*
 * Turns a zero-based party index into a kanji numeral with a suffix; negative indexes give an
 * empty string, and indexes above 9 throw.
 */
using UnityEngine;

namespace def
{
    public class defParty
    {
        private static string[] PARTY_KANSUJI =
            { "一", "二", "三", "四", "五", "六", "七", "八", "九", "十" };

        public static string GetPartyName(int partyIndex)
        {
            if (partyIndex < 0)
            {
                return string.Empty;
            }

            return PARTY_KANSUJI[partyIndex] + "番隊";
        }
    }
}
