/*
 * Shows webshops in a RecyclerView grid, with a navigation drawer of categories and a toolbar
 * search. OnCreate awaits the user's data, fills the drawer header and builds the drawer groups.
 * It then loads popular webshops into _items, sets up the grid, and starts a token refresh when
 * the intent carries one. Drawer taps and search submissions clear and refill the one list the
 * adapter shows, and tapping a webshop fetches its partner URL and opens it. Session failures go
 * through ShowLogin, which clears stored preferences and returns to MainActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Qualato.Api;
using Qualato.Constants;
using Qualato.Droid.Adapter;
using Qualato.Droid.Decoration;
using Qualato.Droid.Models;
using Qualato.Droid.Utils;
using Qualato.Droid.ViewHolders;
using Qualato.Models.WebshopService;
using Square.Picasso;
using Exception = System.Exception;
using Group = Qualato.Droid.Models.Group;
using SearchView = Android.Support.V7.Widget.SearchView;

namespace Qualato.Droid
{
    [Activity(Label = "Webshops", MainLauncher = false, Icon = "@drawable/icon",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.ScreenLayout)]
    public class WebshopOverviewActivity : AppCompatActivity, NavigationView.IOnNavigationItemSelectedListener,
        ExpandableListView.IOnChildClickListener
    {
        private RecyclerView _recyclerView;
        private QualatoAdapter<WebshopModel, AllWebshopsViewHolder> _adapter;
        private List<WebshopModel> _items;
        private WebshopService _webshopService;
        private UserService _userService;
        /// <summary>
        /// Assigned when the options menu is created; OnChildClick reads it to close a running
        /// search.
        /// </summary>
        private SearchView _searchView;
        /// <summary>
        /// Index 0 holds the categories and index 1 the other entries; OnChildClick depends on this
        /// order.
        /// </summary>
        private List<Group> _categoriesList;

        /// <summary>
        /// async void: the awaits let the UI thread run, and the drawer and grid are set up only
        /// after GetMyUserData returns.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.WebshopOverview);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            Title = Resource.String.toolbarTitle.GetString();

            var drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            var toggle = new ActionBarDrawerToggle(this, drawer, toolbar, Resource.String.navigation_drawer_open,
                Resource.String.navigation_drawer_close);
            drawer.AddDrawerListener(toggle);
            toggle.SyncState();

            _userService = new UserService();
            var userDataResult = await _userService.GetMyUserData();
            var userName = Resource.String.defaultName.GetString();
            // Only a successful GetMyUserData replaces the default name with the session's full
            // name.
            if (userDataResult.Success)
            {
                userName = Session.UserData.FullName;
            }

            var navUsername = FindViewById<TextView>(Resource.Id.nav_username);
            var navEmail = FindViewById<TextView>(Resource.Id.nav_email);

            navUsername.Text = userName;
            navEmail.Text = Session.UserData?.Email ?? String.Empty;

            _webshopService = new WebshopService();

            // GetDrawer is not awaited. It creates both groups before its first await, so
            // _categoriesList exists when the adapter below is built, and the category rows are
            // added to those same groups after GetCategories returns.
            GetDrawer(_webshopService);
            var exList = FindViewById<ExpandableListView>(Resource.Id.drawerList);
            exList.SetAdapter(new ExpandableDataAdapter(this, _categoriesList));
            exList.SetOnChildClickListener(this);

            var pop = await _webshopService.GetMostPopulairWebshopsData();

            // This same list becomes the adapter's Items, so later Clear and AddRange calls on
            // _adapter.Items also change _items. A failed load gives an empty grid.
            _items = pop?.ToList() ?? new List<WebshopModel>();

            _recyclerView = FindViewById<RecyclerView>(Resource.Id.allWebshopList);

            // Two columns in portrait and three in landscape, the same counts
            // OnConfigurationChanged applies after a rotation.
            var columns = 2;
            if (Application.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                columns = 3;
            }

            GridLayoutManager layoutManager = new GridLayoutManager(this, columns);
            _recyclerView.SetLayoutManager(layoutManager);
            _recyclerView.AddItemDecoration(new ItemOffsetDecoration(this, Resource.Dimension.item_offset));
            // Each cell inflates WebshopSearchModel and is bound by AllWebshopsViewHolder; taps
            // arrive in WebshopOnClicked as list positions.
            _adapter = new QualatoAdapter<WebshopModel, AllWebshopsViewHolder>(_items, Resource.Layout.WebshopSearchModel,
                x => new AllWebshopsViewHolder(x));
            _adapter.ItemClicked += WebshopOnClicked;
            _recyclerView.SetAdapter(_adapter);

            // The extra, when present, holds "userId|token". SilentRefresh runs without being
            // awaited and returns at once when the extra is absent.
            var refresh = Intent.GetStringExtra("refresh");
            SilentRefresh(refresh, this);
        }

        /// <summary>
        /// Only the span count is updated here, because the activity is not recreated on rotation.
        /// Before OnCreate has made the grid there is none to update; OnCreate reads the orientation
        /// then.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);

            if (_recyclerView == null)
            {
                return;
            }

            // The cast holds because OnCreate installs a GridLayoutManager. Orientations other
            // than portrait and landscape leave the span count as it is.
            var lm = (GridLayoutManager) _recyclerView.GetLayoutManager();

            if (newConfig.Orientation == Android.Content.Res.Orientation.Portrait)
            {
                lm.SpanCount = 2;
            }
            else if (newConfig.Orientation == Android.Content.Res.Orientation.Landscape)
            {
                lm.SpanCount = 3;
            }
        }

        /// <summary>
        /// i is the tapped holder's AdapterPosition, which indexes _items because that list is the
        /// adapter's Items. A null entry or a failed partner URL lookup sends the user to login;
        /// otherwise the URL opens in whichever app handles ACTION_VIEW for it.
        /// </summary>
        private async void WebshopOnClicked(object sender, int i)
        {
            var webshop = _items[i];
            if (webshop == null)
            {
                ShowLogin();
                return;
            }

            var result = await _webshopService.GetWebshopPartnerUrl(webshop.Id);

            if (!result.Success)
            {
                ShowLogin();
                return;
            }

            string url = result.Result.Url;
            var intent = new Intent(Intent.ActionView, url.ToAndroidUri());
            StartActivity(intent);
        }

        /// <summary>
        /// Only closes the drawer and reports the selection as handled; no item is acted on.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem menuItem)
        {
            FindViewById<DrawerLayout>(Resource.Id.drawer_layout).CloseDrawer((int) GravityFlags.Start);
            return true;
        }

        /// <summary>
        /// Called without await: the two groups exist as soon as it returns, and their rows are
        /// added once GetCategories finishes. If that call fails, both groups stay empty, the
        /// logout row included.
        /// </summary>
        private async void GetDrawer(WebshopService service)
        {
            _categoriesList = new List<Group>();
            _categoriesList.Add(new Group() {Name = Resource.String.category.GetString(), Items = new List<IDictionary<string, string>>()});
            _categoriesList.Add(new Group() {Name = Resource.String.other.GetString(), Items = new List<IDictionary<string, string>>()});

            var categoriesResult = await service.GetCategories();
            if (!categoriesResult.Success)
            {
                return;
            }

            foreach (var extraCategory in _webshopService.GetExtraCategories())
            {
                // The key of each extra category is a resource field name, turned into display
                // text by GetStringByName; a name with no resource gives an empty label.
                var stringRes = extraCategory.Keys.First().GetStringByName();

                _categoriesList[0].Items.Add(new Dictionary<string, string> { { stringRes, extraCategory.Values.First() } });
            }

            // Server categories follow the extra ones, each stored as its name mapped to its id.
            foreach (var category in categoriesResult.Result)
            {
                _categoriesList[0].Items.Add(new Dictionary<string, string> { { category.Name, category.Id} });
            }

            // The "-980" value is what OnChildClick checks to log out.
            _categoriesList[1].Items.Add(new Dictionary<string, string>() { { Resource.String.logout.GetString(), "-980" } });
        }

        /// <summary>
        /// Handles a drawer row tap and returns true on every path, marking the click as handled.
        /// In group 1 only the logout row does anything.
        /// </summary>
        public bool OnChildClick(ExpandableListView parent, View clickedView, int groupPosition, int childPosition,
            long id)
        {
            if (groupPosition == 1)
            {
                if (Convert.ToInt32(_categoriesList[groupPosition].Items[childPosition].Values.First()) == -980)
                {
                    // Preferences are cleared before MainActivity starts, and Finish removes this
                    // activity.
                    PreferenceUtils.ClearPreferences(this);
                    StartActivity(typeof(MainActivity));
                    Finish();
                }

                return true;
            }

            // A search in progress is closed and its query emptied, so the category list that
            // follows is not shown under a leftover query.
            if (!_searchView.Iconified)
            {
                _searchView.SetQuery(String.Empty, false);
                _searchView.Iconified = true;
                _searchView.ClearFocus();
            }

            _adapter.Items.Clear();
            _adapter.NotifyDataSetChanged();

            // Not awaited. The list is cleared at once and fills in when the load finishes. The
            // adapter's list is filled, and the result and item are handed back, on the UI thread
            // through RunOnUiThread and FinalizeDataChange.
            Task.Factory.StartNew(async () =>
            {
                var item = _categoriesList[groupPosition].Items[childPosition];
                var categoryId = item.Values.First();

                // These three ids use their own list calls, and any other id goes to
                // GetWebshopsByCategory as a category id. For example, "-358" loads the best
                // cashback list.
                if (categoryId == "-357" || categoryId == "-358" || categoryId == "-359")
                {
                    ApiResult<WebshopModel[]> webshopsResult = null;

                    switch (categoryId)
                    {
                        case "-357":
                            webshopsResult = await _webshopService.GetMostPopulairWebshops();
                            break;
                        case "-358":
                            webshopsResult = await _webshopService.GetBestCashbackWebshops();
                            break;
                        case "-359":
                            webshopsResult = await _webshopService.GetRecommendedWebshops();
                            break;
                    }

                    // No result, a failed call or an empty array all lead to login.
                    if (webshopsResult == null || !webshopsResult.Success || webshopsResult.Result.Length < 1)
                    {
                        RunOnUiThread(ShowLogin);
                        return false;
                    }

                    // The AddRange is queued to the UI thread before FinalizeDataChange queues its
                    // own work, so the grid is notified after the rows are in.
                    RunOnUiThread(() => _adapter.Items.AddRange(webshopsResult.Result));
                    FinalizeDataChange(item);
                    return true;
                }

                var webshops = await _webshopService.GetWebshopsByCategory(categoryId);
                // An empty category is checked against the session. An invalid session goes to
                // login, and a valid one shows the "-951" placeholder row with the none-found
                // text.
                if (webshops.Count < 1)
                {
                    var valid = await _userService.SessionValid(Session.Token, Session.UserId);
                    if (!valid)
                    {
                        RunOnUiThread(ShowLogin);
                        return false;
                    }

                    webshops.Add(new WebshopModel("-951", Resource.String.noneFound.GetString(), null, null, null));
                }

                RunOnUiThread(() => _adapter.Items.AddRange(webshops));
                FinalizeDataChange(item);

                return true;
            });

            return true;
        }

        /// <summary>
        /// Sets the title to the tapped row's label, refreshes the grid and closes the drawers, all
        /// on the UI thread. For example, tapping a server category puts its name in the title.
        /// </summary>
        private void FinalizeDataChange(IDictionary<string, string> item)
        {
            RunOnUiThread(() =>
            {
                Title = item.Keys.First();
                _recyclerView.GetAdapter().NotifyDataSetChanged();
                FindViewById<DrawerLayout>(Resource.Id.drawer_layout).CloseDrawers();
            });
        }

        /// <summary>
        /// Renews the session from a refresh string shaped "userId|token" and stores the returned
        /// token and user id. For example, "42|abc" calls RefreshToken with token "abc" and user id
        /// 42. A blank string or a null activity does nothing, and any other part count goes to
        /// login. A first part that is not a number makes Convert.ToInt32 throw.
        /// </summary>
        public async void SilentRefresh(string refresh, Activity activity)
        {
            if (string.IsNullOrWhiteSpace(refresh) || activity == null)
            {
                return;
            }

            var split = refresh.Split('|');
            if (split.Length != 2)
            {
                ShowLogin();
                return;
            }

            var userId = Convert.ToInt32(split[0]);
            var token = split[1];
            var result = await _userService.RefreshToken(token, userId, Device.Android);

            if (!result.Success)
            {
                ShowLogin();
                return;
            }

            // SetPreference only stages these values on the shared editor; Apply writes them.
            PreferenceUtils.SetPreference(Resource.String.App_SessionToken, result.Result.Token, activity);
            PreferenceUtils.SetPreference(Resource.String.App_UserId, result.Result.UserId, activity);
            PreferenceUtils.Apply();
        }

        /// <summary>
        /// Keeps a reference to the toolbar's SearchView and sets its hint to the search string
        /// followed by "...". It also wires in the searchable config for this activity and hooks
        /// query submission.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.toolbarmenu, menu);
            _searchView = (SearchView)MenuItemCompat.GetActionView(menu.FindItem(Resource.Id.search_toolbar));
            _searchView.QueryHint = $"{Resource.String.search.GetString()}...";

            SearchManager searchManager = (SearchManager)GetSystemService(SearchService);
            _searchView.SetSearchableInfo(searchManager.GetSearchableInfo(ComponentName));
            _searchView.QueryTextSubmit += SearchViewOnQueryTextSubmit;

            return true;
        }

        private async void SearchViewOnQueryTextSubmit(object sender,
            SearchView.QueryTextSubmitEventArgs queryTextSubmitEventArgs)
        {
            var result = await _webshopService.Search(queryTextSubmitEventArgs.Query);
            // Only an "invalid_token" failure goes to login. Other failures carry on as an empty
            // result.
            if (!result.Success && result.Reason == "invalid_token")
            {
                ShowLogin();
                return;
            }

            // The old rows stay on screen until the search call returns, and are cleared only
            // then.
            _adapter.Items.Clear();
            _recyclerView.GetAdapter().NotifyDataSetChanged();

            var webshops = result.Result ?? new WebshopModel[0];
            _adapter.Items.AddRange(webshops);
            // An empty or failed result shows the "-951" placeholder instead of a blank grid.
            if (webshops.Length < 1)
            {
                _adapter.Items.Add(new WebshopModel("-951", Resource.String.noneFound.GetString(), null, null, null));
            }

            Title = Resource.String.defaultToolbarTitle.GetString();
            _recyclerView.GetAdapter().NotifyDataSetChanged();
            // Jumps back to the first row, so a list that was scrolled down starts at the top of
            // the new results.
            _recyclerView.ScrollToPosition(0);
        }

        /// <summary>
        /// Opens MainActivity with the "invalid_session" extra set to "yes", then clears the stored
        /// preferences and finishes this activity.
        /// </summary>
        private void ShowLogin()
        {
            var intent = new Intent(this, typeof(MainActivity));
            intent.PutExtra("invalid_session", "yes");
            StartActivity(intent);
            PreferenceUtils.ClearPreferences(this);
            Finish();
        }
    }
}
