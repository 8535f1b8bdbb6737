/*
 * String helpers used as extension methods: number parsing, file-name and path handling, and two
 * text-fitting routines that read LanguageChecker.IsJapanese to choose between a Japanese and an
 * English limit. Kaigyou inserts line breaks and Shouryaku truncates with an ellipsis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LocalExt
{
    public static class StringExt
    {
        /// <summary>
        /// int.Parse throws on null and on text that is not a whole number in range.
        /// </summary>
        public static int ToInt(this string s)
        {
            return int.Parse(s);
        }
        
        /// <summary>
        /// Case-insensitive. ext is given without its dot, so "a.PNG".IsExt("png") is true.
        /// </summary>
        public static bool IsExt(this string s, string ext)
        {
            return (s.ToLower().EndsWith("." + ext.ToLower()));
        }

        public static string NameRemovedExt(this string s)
        {
            // The cut is made at the last dot, so "a.b.txt" becomes "a.b"; a dot in a folder name
            // is cut too when the file itself has no extension.
            if (s.Contains(".") == false)
            {
                return s;
            }

            return s.Substring(0, s.LastIndexOf('.'));
        }

        public static string AddPath(this string s, string path)
        {
            // An empty s throws here, since index -1 is read.
            if (s[s.Length - 1] != '/')
            {
                s += "/";
            }

            return s + path;
        }

        public static string ReplaceExt(this string s, string newExt)
        {
            // Accepts the new extension with or without its dot; an empty one throws on the index
            // read.
            if (newExt[0] != '.')
            {
                newExt = "." + newExt;
            }

            return NameRemovedExt(s) + newExt;
        }

        public static string ToFileProtocol(this string s)
        {
            if (s.StartsWith("file://") == true)
            {
                return s;
            }

            return "file://" + s;
        }

        /// <summary>
        /// Japanese text is broken every lineJa characters, walking from the end so inserts do not
        /// shift positions still to be visited. With lineJa 3, "abcdefg" becomes "abc", "def" and
        /// "g" on three lines.
        /// </summary>
        public static string Kaigyou(this string msg, int lineJa, int lineEn)
        {
            if (LanguageChecker.IsJapanese)
            {
                // A negative limit turns wrapping off for this language.
                if (lineJa >= 0)
                {
                    int max_line_count = lineJa;
                    int now_line_count = msg.Length;
                    if (now_line_count > max_line_count)
                    {
                        for (int i = now_line_count; i > 0; i--)
                        {
                            if (i != 0 && i % max_line_count == 0)
                            {
                                msg = msg.Insert(i, Environment.NewLine);
                            }
                        }
                    }
                }
            }
            else
            {
                if (lineEn >= 0)
                {
                    int max_line_count = lineEn;
                    int char_num = msg.Length;
                    // 文字列の長さが、max値以下の場合はスキップ。英文文章用
                    if (max_line_count < char_num)
                    {

                        // search_start is the space last reached, num is the next one, and
                        // old_search_start is where the current line begins. When the word ending
                        // at num would push the line past lineEn, the space at search_start
                        // becomes a line break.
                        int search_start = 0;
                        int num = 0;
                        int old_search_start = 0;
                        int diff = 0;

                        // indexofで探す文字が見つからない場合は-1
                        while(num != -1)
                        {
                            num = msg.IndexOf(' ', search_start + 1);
                            diff = num - old_search_start;
                            if (diff > max_line_count && msg[search_start] == ' ')
                            {
                                msg = msg.Remove(search_start, 1);
                                msg = msg.Insert(search_start, Environment.NewLine);

                                old_search_start = search_start + 1;
                            }
                            if (num >= 0 )
                            {
                                search_start = num ;
                            }
                        }

                        // 最後に表示される部分が、max値以下か
                        if (msg.Length - old_search_start > max_line_count && msg[search_start] == ' ')
                        {
                            // The last word ends the text without a following space, so the tail
                            // after the last break is checked separately. "aa bb cc" with lineEn 5
                            // is split only here, into "aa bb" and "cc".
                            msg = msg.Remove(search_start, 1);
                            msg = msg.Insert(search_start, Environment.NewLine);
                        }
                    }
                }                
            }

            return msg;
        }

        /// <summary>
        /// 設定文字より大きいメッセージは、省略する
        /// </summary>
        public static string Shouryaku(this string msg, int lineJa, int lineEn)
        {
            // The limit is a character count, not a number of lines.
            int max_line_count = 0;
            if (LanguageChecker.IsJapanese)
            {
                max_line_count = lineJa;
            }
            else
            {
                max_line_count = lineEn;
            }

            if (msg.Length > max_line_count)
            {
                // Example: "abcdef" with limit 4 gives "abcd…", five characters, since the
                // ellipsis is added after the cut.
                msg = msg.Substring(0, max_line_count);

                msg += "…";
            }

            return msg;
        }
    }
}
