// Stand-in for the Android support libraries (V7 AppCompat and RecyclerView, V4, Design) and for
// Square.Picasso: the members that the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AndroidStub;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
        public void SetSupportActionBar(Toolbar toolbar)
        {
        }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object
    {
        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes,
            int closeDrawerContentDescRes)
        {
        }

        public void SyncState()
        {
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
    }

    public class SearchView : View
    {
        public string QueryHint { get; set; }
        public string Query { get; private set; } = "";
        public bool Iconified { get; set; } = true;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetSearchableInfo(object searchable)
        {
        }

        public void SetQuery(string query, bool submit)
        {
            Query = query;
            if (submit && !string.IsNullOrEmpty(query))
            {
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(query));
            }
        }

        public void ClearFocus()
        {
        }

        internal override string Show() => $": \"{Query}\" ({(Iconified ? "closed" : "open")})";

        public class QueryTextSubmitEventArgs(string query) : EventArgs
        {
            public string Query => query;
        }
    }

    public class GridLayoutManager(Context context, int spanCount) : RecyclerView.LayoutManager
    {
        public int SpanCount { get; set; } = spanCount;
    }

    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;
        private Adapter _adapter;
        private LayoutManager _layout;
        private readonly List<ItemDecoration> _decorations = new List<ItemDecoration>();

        public List<ViewHolder> Holders { get; } = new List<ViewHolder>();
        public int ScrollPosition { get; private set; }

        public void SetAdapter(Adapter adapter)
        {
            _adapter = adapter;
            adapter.Owner = this;
            Bind();
        }

        public Adapter GetAdapter() => _adapter;

        public void SetLayoutManager(LayoutManager layout) => _layout = layout;

        public LayoutManager GetLayoutManager() => _layout;

        public void AddItemDecoration(ItemDecoration decor) => _decorations.Add(decor);

        public void ScrollToPosition(int position) => ScrollPosition = position;

        internal void Bind()
        {
            Children.Clear();
            for (var position = 0; position < _adapter.ItemCount; position++)
            {
                if (position == Holders.Count)
                {
                    Holders.Add(_adapter.OnCreateViewHolder(this, 0));
                }

                var holder = Holders[position];
                holder.AdapterPosition = position;
                _adapter.OnBindViewHolder(holder, position);
                holder.Offsets = new Rect();
                foreach (var decoration in _decorations)
                {
                    decoration.GetItemOffsets(holder.Offsets, holder.ItemView, this, new State());
                }

                AddView(holder.ItemView);
            }

            foreach (var unused in Holders.Skip(_adapter.ItemCount))
            {
                unused.AdapterPosition = NoPosition;
            }
        }

        internal override void Describe(StringBuilder screen, string indent)
        {
            var shown = Holders.Where(h => h.AdapterPosition != NoPosition).ToList();
            var columns = (_layout as GridLayoutManager)?.SpanCount;
            screen.AppendLine($"{indent}{Phone.Name(Id)}: {shown.Count} items, {columns} columns, at {ScrollPosition}");
            foreach (var holder in shown)
            {
                var clickable = holder.ItemView.Clickable ? "" : ", not clickable";
                screen.AppendLine($"{indent}  [{holder.AdapterPosition}] offsets {holder.Offsets}{clickable}");
                holder.ItemView.Describe(screen, indent + "    ");
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView Owner { get; set; }
            public abstract int ItemCount { get; }

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public void NotifyDataSetChanged() => Owner?.Bind();
        }

        public class ViewHolder(View itemView) : Java.Lang.Object
        {
            public View ItemView => itemView;
            public int AdapterPosition { get; internal set; } = NoPosition;
            public Rect Offsets { get; internal set; }
        }

        public class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) => outRect.Set(0, 0, 0, 0);
        }

        public class State : Java.Lang.Object
        {
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public bool IsOpen { get; set; }

        public void AddDrawerListener(object listener)
        {
        }

        public void CloseDrawer(int gravity) => IsOpen = false;

        public void CloseDrawers() => IsOpen = false;

        internal override string Show() => IsOpen ? ": open" : ": closed";
    }
}

namespace Android.Support.V4.View
{
    public static class MenuItemCompat
    {
        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;
    }
}

namespace Android.Support.Design.Widget
{
    public class NavigationView : ViewGroup
    {
        public interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem menuItem);
        }
    }
}

namespace Square.Picasso
{
    public class Picasso
    {
        internal static readonly HttpClient Http = new HttpClient();

        public static Picasso With(Context context) => new Picasso();

        public RequestCreator Load(string path) => new RequestCreator(path);
    }

    public class RequestCreator(string path)
    {
        private int _width;
        private int _height;

        public RequestCreator Resize(int targetWidth, int targetHeight)
        {
            (_width, _height) = (targetWidth, targetHeight);
            return this;
        }

        /// <summary>
        /// Fetches the image off the UI thread and sets it on the UI thread, unless the view was
        /// handed another image meanwhile.
        /// </summary>
        public void Into(ImageView target)
        {
            target.Source = path;
            target.SetImage(null, 0, 0);
            if (path == null)
            {
                return;
            }

            var looper = Phone.Looper;
            looper.OperationStarted();
            Task.Run(async () =>
            {
                byte[] image = null;
                try
                {
                    image = await Picasso.Http.GetByteArrayAsync(path);
                }
                catch (Exception)
                {
                }

                looper.Post(_ =>
                {
                    if (target.Source == path)
                    {
                        target.SetImage(image, _width, _height);
                    }

                    looper.OperationCompleted();
                }, null);
            });
        }
    }
}
