/*
 * Looks up string resources by id or by field name, returning an empty string or -1 instead of
 * throwing when the lookup fails.
 */
using System;

namespace Qualato.Droid.Utils
{
    public static class ResourceUtils
    {
        public static string GetString(this int resource)
        {
            try
            {
                return Android.App.Application.Context.GetString(resource);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        public static int GetStringResourceId(this string str)
        {
            try
            {
                // Reads the generated Resource.String constant named str by reflection; for
                // example "logout" gives that resource's id.
                return (int)typeof(Resource.String).GetField(str).GetValue(null);
            }
            catch (Exception)
            {
                return -1;
            }
        }

        public static string GetStringByName(this string str)
        {
            var res = GetStringResourceId(str);
            // -1 marks a name with no matching field.
            if (res >= 0)
            {
                return GetString(res);
            }

            return string.Empty;
        }
    }
}
