/*
 * Reads and writes values in a named SharedPreferences file, keyed by the text of a string
 * resource. Writes go through one static editor shared by all calls. SetPreference and
 * ClearPreferences obtain it through GetEditor. SetPreference only stages a value, and Apply must
 * be called afterwards to write what was staged. Once the editor exists, it is reused whatever
 * activity or filename later calls pass.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;

namespace Qualato.Droid.Utils
{
    public static class PreferenceUtils
    {
        private static ISharedPreferencesEditor _edit;
        private static Activity _activity;

        public static TType GetPreference<TType>(int resourceId, Activity activity, TType defaultValue, string filename = "main")
        {
            // Scans every stored entry for the key equal to the resource's text; a missing key
            // yields null and so the default.
            var preference = activity.GetSharedPreferences(filename, FileCreationMode.MultiProcess)
                .All.FirstOrDefault(x => x.Key == resourceId.GetString()).Value;

            if (preference == null)
            {
                return defaultValue;
            }

            // The stored object is cast straight to TType, so the stored type and TType must
            // match.
            return (TType)preference;
        }

        public static void SetPreference<TType>(int resourceId, TType value, Activity activity, string filename = "main")
        {
            GetEditor(activity, filename);
            // Only string, bool, float, int and long are written; any other TType is ignored
            // without an error.
            var type = typeof(TType);

            if (type == typeof(string))
            {
                _edit.PutString(resourceId.GetString(), (string)Convert.ChangeType(value, TypeCode.String));
            }
            else if (type == typeof(bool))
            {
                _edit.PutBoolean(resourceId.GetString(), (bool)Convert.ChangeType(value, TypeCode.Boolean));
            }
            else if (type == typeof(float))
            {
                _edit.PutFloat(resourceId.GetString(), (float)Convert.ChangeType(value, TypeCode.Single));
            }
            else if (type == typeof(int))
            {
                _edit.PutInt(resourceId.GetString(), (int)Convert.ChangeType(value, TypeCode.Int32));
            }
            else if (type == typeof(long))
            {
                _edit.PutLong(resourceId.GetString(), (long)Convert.ChangeType(value, TypeCode.Int64));
            }
        }

        public static void ClearPreferences(Activity activity, string filename = "main")
        {
            GetEditor(activity, filename);
            _edit.Clear().Apply();
        }

        public static void Apply()
        {
            _edit?.Apply();
        }

        private static void GetEditor(Activity activity, string filename = "main")
        {
            if (_edit != null || activity == _activity)
            {
                return;
            }

            _activity = activity;
            _edit = activity.GetSharedPreferences(filename, FileCreationMode.MultiProcess).Edit();
        }
    }
}
