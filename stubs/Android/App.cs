// Stand-in for the Android host: Android.App and Android.Content members that the app calls, doing the
// device's work through AndroidStub.Phone.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidStub;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    public class Application : Context
    {
        public static Android.Content.Context Context => Phone.App;
    }

    public class Activity : Context
    {
        public Intent Intent { get; set; }
        public string Title { get; set; }
        public View ContentView { get; private set; }
        public IMenu Menu { get; internal set; }
        public Application Application => Phone.App;
        public ComponentName ComponentName => new ComponentName();
        public MenuInflater MenuInflater => new MenuInflater();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        internal void Create() => OnCreate(null);

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual void OnConfigurationChanged(Configuration newConfig)
        {
        }

        public void SetContentView(int layoutResId) => ContentView = LayoutInflater.From(this).Inflate(layoutResId, null);

        public T FindViewById<T>(int id) where T : View => ContentView?.FindViewById<T>(id);

        public void StartActivity(Type type) => StartActivity(new Intent(this, type));

        public void StartActivity(Intent intent) => Phone.Launch(intent);

        public void Finish() => Phone.Stack.Remove(this);

        public void RunOnUiThread(Action action)
        {
            if (SynchronizationContext.Current == Phone.Looper)
            {
                action();
            }
            else
            {
                Phone.Looper.Post(_ => action(), null);
            }
        }
    }

    public class ProgressDialog
    {
        public Context Owner { get; private set; }
        public string Title { get; private set; }
        public string Message { get; private set; }

        public static ProgressDialog Show(Context context, string title, string message)
        {
            var dialog = new ProgressDialog { Owner = context, Title = title, Message = message };
            Phone.Dialogs.Add(dialog);
            return dialog;
        }

        public void Hide() => Phone.Dialogs.Remove(this);

        public void Dismiss() => Phone.Dialogs.Remove(this);
    }

    public class SearchManager : Java.Lang.Object
    {
        public object GetSearchableInfo(ComponentName componentName) => componentName;
    }
}

namespace Android.Content
{
    public enum FileCreationMode
    {
        MultiProcess = 4
    }

    public class Context : Java.Lang.Object
    {
        public const string LayoutInflaterService = "layout_inflater";
        public const string SearchService = "search";

        public Resources Resources => new Resources();

        public string GetString(int resId) => Phone.GetString(resId);

        public object GetSystemService(string name) => name == SearchService ? new Android.App.SearchManager() : LayoutInflater.From(this);

        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => Phone.Preferences(name);
    }

    public class ComponentName : Java.Lang.Object
    {
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        private readonly Dictionary<string, string> _extras = new Dictionary<string, string>();

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Type Component { get; }
        public string Action { get; }
        public Android.Net.Uri Data { get; }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value : null;
    }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor Clear();
        void Apply();
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        ScreenSize = 0x400
    }
}

namespace Android.Content.Res
{
    public enum Orientation
    {
        Portrait = 1,
        Landscape = 2
    }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; }
    }

    public class Resources : Java.Lang.Object
    {
        public Configuration Configuration => new Configuration { Orientation = Phone.Landscape ? Orientation.Landscape : Orientation.Portrait };

        public int GetDimensionPixelSize(int id) => Phone.Dimension(id);
    }
}
