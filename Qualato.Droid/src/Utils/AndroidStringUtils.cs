/*
 * Extension that parses a string into an Android Uri for use in intents.
 */
using Android.Net;

namespace Qualato.Droid.Utils
{
    public static class AndroidStringUtils
    {
        public static Uri ToAndroidUri(this string str)
        {
            return Uri.Parse(str);
        }
    }
}
