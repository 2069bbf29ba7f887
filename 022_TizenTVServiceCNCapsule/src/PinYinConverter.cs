/*
 * Compares strings by how their characters sound in Mandarin pinyin, ignoring tones. GetPinYinList
 * turns each character into a list of readings: every reading of a Chinese character with ZH, CH
 * and SH folded to Z, C and S, a fixed reading for a digit, or the character itself plus the digit
 * 1 otherwise. MatchList calls two characters alike when any pair of their readings agrees once
 * the final tone character is dropped. FullMatch, PartialMatch and MinDist build equal-length,
 * substring and edit-distance comparisons on that test, and each returns a failing value when an
 * exception is caught.
 */
using System;
using System.Collections.Generic;
using Microsoft.International.Converters.PinYinConverter;
using CNCapsule;

namespace Tizen.TV.Service.CNCapsule
{
    public class PinYinConverter
    {
        /// <summary>
        /// Marks "no distance found": both distance methods start their minimum from it, and
        /// MinDist returns it when word2 is empty or an exception is caught.
        /// </summary>
        const int inf = 100000000;
        public static readonly PinYinConverter Instance = new PinYinConverter();

        /// <summary>
        /// Returns the first reading exactly as the library gives it, with no ZH/CH/SH folding.
        /// Anything that is not a valid Chinese character comes back as itself, and a failed lookup
        /// gives an empty string.
        /// </summary>
        public string GetPinYin(char ch)
        {
            try
            {
                if (ChineseChar.IsValidChar(ch))
                {
                    ChineseChar chineseChar = new ChineseChar(ch);
                    return chineseChar.Pinyins[0].ToString() ?? "";
                }
                else
                {
                    return ch.ToString() ?? "";
                }
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
            }
            return "";
        }

        /// <summary>
        /// Applied in dictionary order to every reading, so "ZHONG1" becomes "ZONG1" and "SHI4"
        /// becomes "SI4", letting ZH/Z, CH/C and SH/S readings match.
        /// </summary>
        private Dictionary<string, string> UnifyPinyinMap = new Dictionary<string, string>()
        {
            {"ZH", "Z"},
            {"CH", "C"},
            {"SH", "S"}
        };

        /// <summary>
        /// Each entry ends in a tone digit like the library readings, because MatchList strips the
        /// last character; the digit 4 therefore matches any reading that unifies to "SI".
        /// </summary>
        private Dictionary<char, string> UnifyNumberPinyinMap = new Dictionary<char, string>()
        {
            {'0', "LING2"},
            {'1', "YI1"},
            {'2', "ER4"},
            {'3', "SAN1"},
            {'4', "SI4"},
            {'5', "WU3"},
            {'6', "LIU4"},
            {'7', "QI1"},
            {'8', "BA1"},
            {'9', "JIU3"},
        };

        public List<string> GetPinYinList(char ch)
        {
            try
            {
                if (ChineseChar.IsValidChar(ch))
                {
                    ChineseChar chineseChar = new ChineseChar(ch);
                    List<string> pinyinList = new List<string>();
                    foreach (string pinyin in chineseChar.Pinyins)
                    {
                        // Stops once PinyinCount readings have been collected, so only that many
                        // entries of Pinyins are used.
                        if (pinyinList.Count >= chineseChar.PinyinCount)
                            break;
                        string unifiedPinyin = pinyin;
                        foreach (var pair in UnifyPinyinMap)
                        {
                            unifiedPinyin = unifiedPinyin.Replace(pair.Key, pair.Value);
                        }
                        pinyinList.Add(unifiedPinyin);
                    }
                    return pinyinList;
                }
                else if (char.IsDigit(ch))
                {
                    return new List<string>() { UnifyNumberPinyinMap[ch] };
                }
                else
                {
                    // The appended '1' stands in the tone position, so MatchList's stripping gives
                    // back the original character; the caught-exception path returns the same
                    // form.
                    return new List<string>() { ch.ToString() + '1' };
                }
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
            }
            return new List<string>() { ch.ToString() + '1' };
        }

        private bool MatchList(List<string> l1, List<string> l2)
        {
            try
            {
                foreach (string s1 in l1)
                {
                    foreach (string s2 in l2)
                    {
                        // Compares readings without their last character, so "SI4" and "SI1"
                        // match. An empty reading makes Substring throw, which is caught and
                        // counts as no match.
                        if (s1.Substring(0, s1.Length - 1) == s2.Substring(0, s2.Length - 1))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
            }
            return false;
        }

        public static void Swap(ref string a, ref string b)
        {
            string temp = a;
            a = b;
            b = temp;
        }

        /// <summary>
        /// Slides pattern over text and returns true at the first offset where every pattern
        /// position matches the text character at the same offset. A pattern longer than text never
        /// enters the loop and gives false, while an empty pattern passes the first offset and
        /// gives true.
        /// </summary>
        public bool PartialMatch(string pattern, string text)
        {
            try
            {
                Logger.I(pattern + " try pinyin " + text);
                List<List<string>> pinyinListP = new List<List<string>>();
                List<List<string>> pinyinListT = new List<List<string>>();
                foreach (char ch in pattern)
                {
                    pinyinListP.Add(GetPinYinList(ch));
                }
                foreach (char ch in text)
                {
                    pinyinListT.Add(GetPinYinList(ch));
                }
                int lenP = pattern.Length;
                int lenT = text.Length;

                Logger.I("plist info");
                foreach (List<string> l in pinyinListP)
                {
                    foreach (string s in l)
                    {
                        Logger.I(s ?? "");
                    }
                }
                Logger.I("tlist info");
                foreach (List<string> l in pinyinListT)
                {
                    foreach (string s in l)
                    {
                        Logger.I(s ?? "");
                    }
                }

                // Offsets run from 0 to lenT - lenP, so i + j never reads past the end of text.
                for (int i = 0; i + lenP - 1 < lenT; ++i)
                {
                    bool flag = true;
                    for (int j = 0; j < lenP; ++j)
                    {
                        if (MatchList(pinyinListP[j], pinyinListT[i + j]) == false)
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag)
                        return true;
                }
                return false;
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Strings of different length never match; otherwise each position is compared on its own
        /// with MatchList, with no shifting.
        /// </summary>
        public bool FullMatch(string pattern, string text)
        {
            try
            {
                Logger.I(pattern + " try pinyin " + text);
                int lenP = pattern.Length;
                int lenT = text.Length;

                if (lenP != lenT)
                    return false;

                for (int i = 0; i < lenP; ++i)
                {
                    if (MatchList(GetPinYinList(pattern[i]), GetPinYinList(text[i])) == false)
                        return false;
                }

                return true;
            }
            catch (Exception e)
            {
                Logger.Log("Catch Exception : " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Edit distance between List1 and the closest nonempty prefix of List2 starting at pos,
        /// using MatchList instead of character equality. dp[i, j] is the cost of turning the first
        /// i entries of List1 into the first j entries after pos, with unit costs for each step and
        /// mismatch. res takes the minimum over the last row for j of at least 1, so trailing
        /// entries after the match cost nothing.
        /// </summary>
        public int SubMinDist(List<List<string>> List1, List<List<string>> List2, int pos)
        {
            int len1 = List1.Count;
            int len2 = List2.Count - pos;
            // If either side is empty the result is just the length of the other.
            if (len1 * len2 == 0)
                return len1 + len2;

            int[,] dp = new int[len1 + 1, len2 + 1];
            for (int i = 0; i < len1 + 1; i++)
            {
                dp[i, 0] = i;
            }

            for (int j = 0; j < len2 + 1; j++)
            {
                dp[0, j] = j;
            }

            int res = inf;
            for (int i = 1; i < len1 + 1; i++)
            {
                for (int j = 1; j < len2 + 1; j++)
                {
                    int insert = dp[i - 1, j] + 1;
                    int delete = dp[i, j - 1] + 1;
                    int tmp = dp[i - 1, j - 1];
                    if (!MatchList(List1[i - 1], List2[j - 1 + pos]))
                    {
                        tmp += 1;
                    }
                    dp[i, j] = Math.Min(insert, Math.Min(delete, tmp));
                    // Example: "AB" against "XABY" at pos 1 fills dp[2,1] = 1 and dp[2,2] = 0, so
                    // res is 0 even though the suffix "ABY" has an extra Y.
                    if (i == len1)
                    {
                        res = Math.Min(res, dp[i, j]);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// For a nonempty word1, tries every start position in word2 and keeps the smallest
        /// SubMinDist. The result is the fewest edits that turn word1 into some nonempty substring
        /// of word2, and a 0 ends the search early.
        /// </summary>
        public int MinDist(string word1, string word2)
        {
            try
            {
                int len1 = word1.Length;
                int len2 = word2.Length;
                List<List<string>> pinyinListP = new List<List<string>>();
                List<List<string>> pinyinListT = new List<List<string>>();
                foreach (char ch in word1)
                {
                    pinyinListP.Add(GetPinYinList(ch));
                }
                foreach (char ch in word2)
                {
                    pinyinListT.Add(GetPinYinList(ch));
                }

                int res = inf;
                for (int i = 0; i < len2; ++i)
                {
                    res = Math.Min(res, SubMinDist(pinyinListP, pinyinListT, i));
                    if (res == 0)
                        return 0;
                }
                return res;
            }
            catch (Exception e)
            {
                Console.WriteLine("Catch Exception : " + e.ToString());
            }
            return inf;
        }
    }
}
