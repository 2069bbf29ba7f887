// Stand-in for the pinyin converter library's ChineseChar: the readings of one Chinese character, upper case with
// the tone as a digit (1-4, 5 for the neutral tone, V for u-umlaut), from pinyin.txt beside this dll. That table
// holds Unihan's kMandarin readings (Debian's unicode-data 15.0) of the characters in the Basic Multilingual
// Plane, one line a reading: "ZHONG1 <characters>"; all first readings come before any second one.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Microsoft.International.Converters.PinYinConverter
{
    public class ChineseChar
    {
        private static Dictionary<char, List<string>> table;

        private static Dictionary<char, List<string>> Table
        {
            get
            {
                if (table == null)
                {
                    var readings = new Dictionary<char, List<string>>();
                    foreach (string line in File.ReadLines(Path.Combine(AppContext.BaseDirectory, "pinyin.txt")))
                    {
                        int space = line.IndexOf(' ');
                        if (space <= 0)
                        {
                            continue;
                        }
                        string pinyin = line.Substring(0, space);
                        foreach (char ch in line.Substring(space + 1))
                        {
                            if (!readings.TryGetValue(ch, out List<string> list))
                            {
                                readings[ch] = list = new List<string>();
                            }
                            list.Add(pinyin);
                        }
                    }
                    table = readings;
                }
                return table;
            }
        }

        public ChineseChar(char ch)
        {
            if (!Table.TryGetValue(ch, out List<string> list))
            {
                throw new NotSupportedException("not a Chinese character: " + ch);
            }
            ChineseCharacter = ch;
            Pinyins = list.AsReadOnly();
        }

        public char ChineseCharacter { get; }

        public ReadOnlyCollection<string> Pinyins { get; }

        public short PinyinCount => (short)Pinyins.Count;

        public static bool IsValidChar(char ch) => Table.ContainsKey(ch);
    }
}
