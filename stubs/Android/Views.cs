// Stand-in for the Android host: Android.Views and Android.Widget members that the app calls. Views are
// built from the app's layout files and describe themselves for the device's screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Android.Content;
using Android.Views;
using AndroidStub;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    [Flags]
    public enum GravityFlags
    {
        Start = 0x800003
    }

    public class View : Java.Lang.Object
    {
        private EventHandler _click;

        public int Id { get; set; }
        public Context Context { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Clickable { get; set; }
        public List<View> Children { get; } = new List<View>();

        public event EventHandler Click
        {
            add
            {
                _click += value;
                Clickable = true;
            }
            remove => _click -= value;
        }

        public T FindViewById<T>(int id) where T : View => (T)Descendants().FirstOrDefault(v => v.Id == id);

        public IEnumerable<View> Descendants() => Children.SelectMany(c => c.Descendants()).Prepend(this);

        public void PerformClick()
        {
            // Android calls the click listener whatever the view's visibility, but this stub runs
            // the handlers only for a visible, clickable view.
            if (Visibility == ViewStates.Visible && Clickable)
            {
                _click?.Invoke(this, EventArgs.Empty);
            }
        }

        internal virtual string Show() => "";

        internal virtual void Describe(StringBuilder screen, string indent)
        {
            if (Id != 0)
            {
                var hidden = Visibility == ViewStates.Visible ? "" : $" ({Visibility.ToString().ToLowerInvariant()})";
                screen.AppendLine(indent + Phone.Name(Id) + Show() + hidden);
                indent += "  ";
            }

            foreach (var child in Children)
            {
                child.Describe(screen, indent);
            }
        }
    }

    public class ViewGroup : View
    {
        public void AddView(View child) => Children.Add(child);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private Context _context;

        public static LayoutInflater From(Context context) => new LayoutInflater { _context = context };

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(XDocument.Load(Phone.ResourceFile(resource)).Root);
            if (root == null || !attachToRoot)
            {
                return view;
            }

            root.AddView(view);
            return root;
        }

        private View Build(XElement element)
        {
            var name = element.Name.LocalName.Split('.').Last();
            var type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(View).IsAssignableFrom(t));
            // An unknown element name builds a plain ViewGroup here, where Android's inflater
            // throws.
            var view = (View)Activator.CreateInstance(type ?? typeof(ViewGroup));
            view.Context = _context;
            view.Id = Phone.IdOf(Phone.Attribute(element, "id"));
            view.Visibility = Enum.Parse<ViewStates>(Phone.Attribute(element, "visibility") ?? "visible", true);
            if (view is Android.Widget.TextView text)
            {
                text.Text = Phone.Text(Phone.Attribute(element, "text"));
                text.Hint = Phone.Text(Phone.Attribute(element, "hint"));
            }

            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Build(child));
            }

            return view;
        }
    }

    public interface IMenuItem
    {
        int ItemId { get; }
        View ActionView { get; }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);
    }

    public class MenuInflater : Java.Lang.Object
    {
        public void Inflate(int menuRes, IMenu menu)
        {
            foreach (var item in XDocument.Load(Phone.ResourceFile(menuRes)).Root.Elements("item"))
            {
                var id = Phone.IdOf(Phone.Attribute(item, "id"));
                // Only a SearchView action view is made here; Android creates whatever action view
                // class the item names.
                var actionView = Phone.Attribute(item, "actionViewClass")?.EndsWith(".SearchView") == true
                    ? new Android.Support.V7.Widget.SearchView { Id = id }
                    : null;
                ((Menu)menu).Items.Add(new MenuItem(id, actionView));
            }
        }
    }
}

namespace Android.Widget
{
    public class TextView : View
    {
        public string Text { get; set; } = "";
        public string Hint { get; set; } = "";

        internal override string Show() => $": \"{Text}\"" + (Text == "" && Hint != "" ? $" (hint \"{Hint}\")" : "");
    }

    public class EditText : TextView
    {
    }

    public class Button : TextView
    {
    }

    public class ImageView : View
    {
        public string Source { get; internal set; }
        public byte[] Image { get; private set; }
        public int ImageWidth { get; private set; }
        public int ImageHeight { get; private set; }

        internal void SetImage(byte[] image, int width, int height) => (Image, ImageWidth, ImageHeight) = (image, width, height);

        internal override string Show() => Image == null ? ": no image" : $": {ImageWidth}x{ImageHeight} image of {Image.Length} bytes";
    }

    public abstract class BaseExpandableListAdapter : Java.Lang.Object
    {
        public abstract int GroupCount { get; }
        public abstract bool HasStableIds { get; }
        public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);
        public abstract long GetChildId(int groupPosition, int childPosition);
        public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);
        public abstract int GetChildrenCount(int groupPosition);
        public abstract Java.Lang.Object GetGroup(int groupPosition);
        public abstract long GetGroupId(int groupPosition);
        public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);
        public abstract bool IsChildSelectable(int groupPosition, int childPosition);
    }

    public class ExpandableListView : ViewGroup
    {
        private BaseExpandableListAdapter _adapter;
        private IOnChildClickListener _listener;

        public interface IOnChildClickListener
        {
            bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition, long id);
        }

        public void SetAdapter(BaseExpandableListAdapter adapter) => _adapter = adapter;

        public void SetOnChildClickListener(IOnChildClickListener onChildClickListener) => _listener = onChildClickListener;

        internal void ClickChild(int group, int child)
        {
            var view = ChildView(group, child);
            if (_adapter.IsChildSelectable(group, child))
            {
                _listener?.OnChildClick(this, view, group, child, _adapter.GetChildId(group, child));
            }
        }

        private View ChildView(int group, int child) =>
            _adapter.GetChildView(group, child, child == _adapter.GetChildrenCount(group) - 1, null, this);

        internal override void Describe(StringBuilder screen, string indent)
        {
            base.Describe(screen, indent);
            for (var group = 0; group < (_adapter?.GroupCount ?? 0); group++)
            {
                // Every group is drawn as expanded, with all its children. Android lists children
                // only for expanded groups.
                _adapter.GetGroupView(group, true, null, this).Describe(screen, $"{indent}  [{group}] ");
                for (var child = 0; child < _adapter.GetChildrenCount(group); child++)
                {
                    ChildView(group, child).Describe(screen, $"{indent}    [{group} {child}] ");
                }
            }
        }
    }
}

namespace AndroidStub
{
    internal sealed class Menu : IMenu
    {
        public List<IMenuItem> Items { get; } = new List<IMenuItem>();

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
    }

    internal sealed record MenuItem(int ItemId, View ActionView) : IMenuItem;
}
