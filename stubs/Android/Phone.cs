// Stand-in for the Android device: one UI thread with its message queue, the activity stack, the app's
// resources, SharedPreferences in the data folder, rotation, dialogs and the browser, and the screen as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidStub
{
    /// <summary>
    /// The UI thread's queue: whoever drives the device runs it; awaits in the app come back to it.
    /// </summary>
    public sealed class Looper : SynchronizationContext
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private int _operations;

        public bool Idle => _queue.Count == 0 && Volatile.Read(ref _operations) == 0;

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        public override SynchronizationContext CreateCopy() => this;

        public void RunUntil(Func<bool> done, TimeSpan timeout)
        {
            var previous = Current;
            var end = DateTime.UtcNow + timeout;
            SetSynchronizationContext(this);
            try
            {
                while (!done())
                {
                    if (DateTime.UtcNow > end)
                    {
                        throw new TimeoutException("The device did not settle.");
                    }

                    if (_queue.TryTake(out var action, 50))
                    {
                        action();
                    }
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }
    }

    public static class Phone
    {
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>();
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        private static readonly Dictionary<string, Preferences> Stores = new Dictionary<string, Preferences>();
        private static Type _launcher;
        private static string _resources;
        private static string _data;

        public static Looper Looper { get; } = new Looper();
        public static Application App { get; } = new Application();
        public static List<Activity> Stack { get; } = new List<Activity>();
        public static List<ProgressDialog> Dialogs { get; } = new List<ProgressDialog>();
        public static List<string> Browser { get; } = new List<string>();
        public static bool Landscape { get; private set; }
        public static Activity Top => Stack.LastOrDefault();

        /// <summary>
        /// Installs the app: its Resource class (named by its ResourceDesigner attribute), strings and
        /// dimensions, and its launcher activity.
        /// </summary>
        public static void Install(Assembly app, string dataFolder)
        {
            _data = dataFolder;
            _resources = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            var designer = app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName);
            foreach (var kind in designer.GetNestedTypes())
            {
                foreach (var field in kind.GetFields())
                {
                    Names[(int)field.GetValue(null)] = field.Name;
                    Ids[kind.Name.ToLowerInvariant() + "/" + field.Name] = (int)field.GetValue(null);
                }
            }

            foreach (var value in Directory.GetFiles(Path.Combine(_resources, "values")).SelectMany(f => XDocument.Load(f).Root.Elements()))
            {
                Values[value.Name.LocalName + "/" + value.Attribute("name").Value] = value.Value;
            }

            _launcher = app.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        /// <summary>
        /// Starts the app afresh in portrait, as after the app's process was stopped.
        /// </summary>
        public static void Start()
        {
            Stack.Clear();
            Dialogs.Clear();
            Browser.Clear();
            Landscape = false;
            Run(() => Launch(new Intent(App, _launcher)));
        }

        /// <summary>
        /// Clears the app's data, as Settings does: the preferences stay the same objects.
        /// </summary>
        public static void ClearData()
        {
            foreach (var store in Stores.Values)
            {
                store.All.Clear();
            }

            if (Directory.Exists(_data))
            {
                Directory.Delete(_data, true);
            }
        }

        public static void Run(Action action, Func<bool> until = null)
        {
            Looper.Post(_ => action(), null);
            Looper.RunUntil(() => Looper.Idle && (until?.Invoke() ?? true), TimeSpan.FromSeconds(30));
        }

        public static void Type(string id, string text) => Run(() => Find<EditText>(id).Text = text);

        public static void Tap(string id) => Run(() => Find<View>(id).PerformClick());

        public static void Item(int position) => Run(() => Find<RecyclerView>("allWebshopList").Holders[position].ItemView.PerformClick());

        /// <summary>
        /// Opens the drawer and taps a child; the work the app starts for it ends when the drawer
        /// closes or the activity is left.
        /// </summary>
        public static void Drawer(int group, int child)
        {
            var activity = Top;
            var drawer = Find<DrawerLayout>("drawer_layout");
            drawer.IsOpen = true;
            Run(() => Find<ExpandableListView>("drawerList").ClickChild(group, child), () => !drawer.IsOpen || Top != activity);
        }

        public static void Search(string text) => Run(() =>
        {
            var searchView = (SearchView)Top.Menu.FindItem(Ids["id/search_toolbar"]).ActionView;
            searchView.Iconified = false;
            searchView.SetQuery(text, true);
        });

        public static void Rotate() => Run(() =>
        {
            Landscape = !Landscape;
            var activity = Top;
            // Rotating changes the screen size too, so the activity must handle both to keep running.
            if (activity.GetType().GetCustomAttribute<ActivityAttribute>().ConfigurationChanges.HasFlag(ConfigChanges.Orientation | ConfigChanges.ScreenSize))
            {
                activity.OnConfigurationChanged(activity.Resources.Configuration);
            }
            else
            {
                Stack.Remove(activity);
                Launch(activity.Intent);
            }
        });

        public static T Find<T>(string id) where T : View => Top.FindViewById<T>(Ids["id/" + id]);

        public static string Screen()
        {
            var screen = new StringBuilder();
            var activity = Top;
            screen.AppendLine($"[{activity?.GetType().Name}] {activity?.Title}");
            foreach (var dialog in Dialogs.Where(d => d.Owner == activity))
            {
                screen.AppendLine($"dialog: {dialog.Title} - {dialog.Message}");
            }

            activity?.ContentView?.Describe(screen, "");
            ((Menu)activity?.Menu)?.Items.Where(i => i.ActionView != null).ToList().ForEach(i => i.ActionView.Describe(screen, ""));
            Browser.ForEach(url => screen.AppendLine("browser: " + url));
            return screen.ToString();
        }

        internal static void Launch(Intent intent)
        {
            if (intent.Action == Intent.ActionView)
            {
                Browser.Add(intent.Data.ToString());
                return;
            }

            Looper.Post(_ =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.Intent = intent;
                activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label;
                Stack.Add(activity);
                activity.Create();
                activity.Menu = new Menu();
                activity.OnCreateOptionsMenu(activity.Menu);
            }, null);
        }

        internal static string Name(int id) => Names[id];

        internal static int IdOf(string reference) =>
            reference == null ? 0 : Ids[reference.TrimStart('@').Replace("+", "")];

        internal static string Attribute(XElement element, string name) =>
            element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        internal static string Text(string reference) =>
            reference?.StartsWith("@string/") == true ? Values["string/" + reference.Substring(8)] : reference ?? "";

        internal static string GetString(int id) => Values["string/" + Names[id]];

        internal static int Dimension(int id) => (int)float.Parse(new string(Values["dimen/" + Names[id]].TakeWhile(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);

        internal static string ResourceFile(int id) =>
            Directory.GetFiles(_resources, Names[id] + ".*", SearchOption.AllDirectories).Single();

        internal static ISharedPreferences Preferences(string name)
        {
            if (!Stores.TryGetValue(name, out var store))
            {
                Stores[name] = store = new Preferences(Path.Combine(_data, "shared_prefs", name + ".txt"));
            }

            return store;
        }
    }

    /// <summary>
    /// One SharedPreferences file: a line a value, as type, key and value.
    /// </summary>
    internal sealed class Preferences : ISharedPreferences
    {
        private readonly string _file;

        public Preferences(string file)
        {
            _file = file;
            foreach (var line in File.Exists(file) ? File.ReadAllLines(file) : Array.Empty<string>())
            {
                var parts = line.Split('\t', 3);
                All[parts[1]] = Convert.ChangeType(parts[2], System.Type.GetType("System." + parts[0]), CultureInfo.InvariantCulture);
            }
        }

        public IDictionary<string, object> All { get; } = new Dictionary<string, object>();

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllLines(_file, All.Select(p => $"{p.Value.GetType().Name}\t{p.Key}\t{Convert.ToString(p.Value, CultureInfo.InvariantCulture)}"));
        }

        private sealed class Editor(Preferences store) : ISharedPreferencesEditor
        {
            private readonly List<KeyValuePair<string, object>> _puts = new List<KeyValuePair<string, object>>();
            private bool _clear;

            private ISharedPreferencesEditor Put(string key, object value)
            {
                _puts.Add(new KeyValuePair<string, object>(key, value));
                return this;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            public void Apply()
            {
                if (_clear)
                {
                    store.All.Clear();
                }

                _puts.ForEach(p => store.All[p.Key] = p.Value);
                _puts.Clear();
                _clear = false;
                store.Save();
            }
        }
    }
}
