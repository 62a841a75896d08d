/*
 * Provides string extension helpers for building request URLs and checking text.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace Qualato.Utils
{
    public static class StringUtils
    {
        public static string UrlEncode(this string str)
        {
            return WebUtility.UrlEncode(str);
        }

        public static bool IsEmpty(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }

        public static bool IsEmail(this string str)
        {
            return !str.IsEmpty() && Regex.Match(str, @"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,})+)$").Success;
        }
    }
}
