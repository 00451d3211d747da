/*
 * Shortens a delimited path for display by dropping the segments just before the last one and
 * putting "..." in their place, dropping more each round until the result fits.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RaldaDor.bsDDEditorApplication.Utils
{
    static public class Extensions
    {
        /// <summary>
        /// The limit includes the three ellipsis characters. For "C:\dir1\dir2\file.txt" with
        /// maxLength 10, the rounds give "C:\dir1\...\file.txt" and then "C:\...\file.txt", both
        /// too long, and the third round returns "file.txt". When nothing fits, only the last
        /// segment is returned.
        /// </summary>
        static public string EllipsisString(this string rawString, int maxLength = 50, char delimiter = '\\')
        {
            maxLength -= 3; //Ellipsis Length

            if (rawString.Length <= maxLength)
            {
                return rawString;
            }
            string sLine = rawString;
            List<string> list;
            for (int f = 0; f++ < 100;)
            {
                list = rawString.Split(delimiter).ToList();
                if (list.Count - 1 - f < 0)
                {
                    return list.Last();
                }
                list.RemoveRange(list.Count - 1 - f, f);
                if (list.Count == 1)
                {
                    return list.Last();
                }
                list.Insert(list.Count - 1, "...");
                sLine = string.Join(delimiter.ToString(), list);
                if (sLine.Length < maxLength)
                {
                    return sLine;
                }
            }
            return rawString.Split(delimiter).ToList().Last();
        }

    }
}
