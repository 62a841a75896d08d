using System.Linq;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using AndroidStub;
using Qualato.Constants;
using Qualato.Droid;
using Xunit;

namespace Qualato.Tests
{
    /// <summary>
    /// The app's jobs on the device stand-in, each from a fresh start with the app's data cleared.
    /// </summary>
    public class AppTests
    {
        public AppTests()
        {
            // Reading Url runs the lazy start in StandIns on first use: the service begins
            // listening, QUALATO_API_URL points at it and the app is installed. Later reads only
            // return the stored URL, so every test can do this cheaply.
            _ = StandIns.Url;
            Phone.ClearData();
            // Data is cleared before Start, so the launcher finds no saved session and opens on
            // the login screen, which is the state every test assumes.
            Phone.Start();
        }

        private static void LogIn(string username = "anna.devries@example.com", string password = "welkom01")
        {
            Phone.Type("login_username", username);
            Phone.Type("login_password", password);
            Phone.Tap("login_buttonLogIn");
        }

        private static string Text(string id) => Phone.Find<TextView>(id).Text;

        /// <summary>
        /// Opens the same "main" preference file the app writes, so tests can read or overwrite the
        /// saved session_token and user_id directly.
        /// </summary>
        private static ISharedPreferences Preferences => Android.App.Application.Context.GetSharedPreferences("main", FileCreationMode.MultiProcess);

        /// <summary>
        /// RecyclerView gives holders that are not bound to a current item the position -1
        /// (NO_POSITION), so filtering them out keeps stale rows out of names and indexes.
        /// </summary>
        private static RecyclerView.ViewHolder[] Grid() =>
            Phone.Find<RecyclerView>("allWebshopList").Holders.Where(h => h.AdapterPosition >= 0).ToArray();

        private static string[] Names() =>
            Grid().Select(h => h.ItemView.FindViewById<TextView>(Resource.Id.webshopName).Text).ToArray();

        /// <summary>
        /// The position indexes the filtered holder array from Grid, not the adapter itself.
        /// </summary>
        private static TextView Cashback(int position) => Grid()[position].ItemView.FindViewById<TextView>(Resource.Id.webshopCashback);

        /// <summary>
        /// Checks visibility as well as text, because the error view starts out gone and empty.
        /// </summary>
        private static void AssertLoginScreen(string error)
        {
            Assert.IsType<MainActivity>(Phone.Top);
            Assert.Equal(error, Text("login_error"));
            Assert.Equal(ViewStates.Visible, Phone.Find<TextView>("login_error").Visibility);
        }

        [Fact]
        public void Launcher_ShowsTheLoginScreen()
        {
            var screen = Phone.Screen();

            Assert.StartsWith("[MainActivity] Qualato", screen);
            // Before any attempt, the error line exists but is empty and gone.
            Assert.Contains("login_error: \"\" (gone)", screen);
            foreach (var id in new[] { "login_username", "login_password", "login_buttonLogIn", "login_buttonCreateAccount", "login_buttonForgot" })
            {
                Assert.Contains(id + ":", screen);
            }
        }

        [Fact]
        public void Login_ChecksTheFieldsThenOpensTheOverview()
        {
            // An empty username and one with no dot after the @ both fail with the same message,
            // and no dialog opens for either.
            LogIn("", "welkom01");
            AssertLoginScreen("Please enter a valid e-mail address and a password.");
            LogIn("anna.devries@example", "welkom01");
            AssertLoginScreen("Please enter a valid e-mail address and a password.");
            Assert.Empty(Phone.Dialogs);

            LogIn(password: "wrong");
            AssertLoginScreen("Wrong e-mail address or password.");

            LogIn(" Anna.DeVries@example.com ");
            Assert.IsType<WebshopOverviewActivity>(Phone.Top);
            Assert.Equal(Session.Token, Preferences.All["session_token"]);
            // Assert.Equal against the boxed value passes only if user_id was saved as the int 7,
            // not as a string or a long.
            Assert.Equal(7, Preferences.All["user_id"]);
        }

        [Fact]
        public void SavedSession_IsCheckedAndRefreshedForTheNextStart()
        {
            LogIn();
            var first = Session.Token;

            // A start with a saved session checks it with the service and saves a refreshed token,
            // so the stored token no longer equals the one from login.
            Phone.Start();
            Assert.IsType<WebshopOverviewActivity>(Phone.Top);
            Assert.NotEqual(first, Preferences.All["session_token"]);
            Assert.Equal(Session.Token, Preferences.All["session_token"]);

            Phone.Start();
            Assert.IsType<WebshopOverviewActivity>(Phone.Top);

            // The first token was ended on the service by the refresh, so putting it back makes
            // the next start fall back to login with the ended-session message.
            Preferences.Edit().PutString("session_token", first).Apply();
            Phone.Start();
            AssertLoginScreen("Your session has ended. Please log in again.");
        }

        [Fact]
        public void AccountButtons_OpenTheSitesPages()
        {
            Phone.Tap("login_buttonCreateAccount");
            Phone.Tap("login_buttonForgot");

            // Both buttons only hand their URLs to the browser, in tap order, and the login screen
            // stays on top.
            Assert.Equal(new[] { UrlConstants.CreateAccount, UrlConstants.ForgotPassword }, Phone.Browser);
            Assert.IsType<MainActivity>(Phone.Top);
        }

        [Fact]
        public void Overview_ShowsTitleAndTheUserInTheDrawerHeader()
        {
            LogIn("bob@shopper.nl", "geheim22");

            Assert.Equal("Webshops", Phone.Top.Title);
            Assert.Equal("Bob Smit", Text("nav_username"));
            Assert.Equal("bob@shopper.nl", Text("nav_email"));

            // A second overview is started while the client points at a dead port. Its header
            // falls back to "Unknown" and its grid stays empty instead of failing.
            StandIns.Offline(() => Phone.Run(() => Phone.Top.StartActivity(typeof(WebshopOverviewActivity))));
            Assert.Equal("Unknown", Text("nav_username"));
            Assert.Contains("allWebshopList: 0 items", Phone.Screen());
        }

        [Fact]
        public void Grid_ShowsThePopularWebshopsAndFollowsRotation()
        {
            LogIn();
            var overview = Phone.Top;
            var first = Grid()[0];
            var image = first.ItemView.FindViewById<ImageView>(Resource.Id.webshopImage);

            Assert.Equal(new[] { "Shoe Corner", "Gadget Hub", "Sunny Trips" }, Names().Take(3));
            Assert.Equal("4% or 2,50", Cashback(0).Text);
            Assert.Equal("0%", Cashback(7).Text);
            Assert.Equal((150, 100), (image.ImageWidth, image.ImageHeight));
            Assert.NotEmpty(image.Image);
            // Every bound holder has the same item offsets of 4 on all four sides.
            Assert.All(Grid(), h => Assert.Equal("4,4,4,4", h.Offsets.ToString()));
            Assert.Contains("10 items, 2 columns", Phone.Screen());

            // The column count follows orientation: 2 at first, 3 after one rotation and 2 again
            // after a second.
            Phone.Rotate();
            Assert.Contains("10 items, 3 columns", Phone.Screen());
            Phone.Rotate();
            Assert.Contains("10 items, 2 columns", Phone.Screen());
            // Assert.Same shows that rotating kept the same activity instance on top instead of a
            // new one.
            Assert.Same(overview, Phone.Top);

            // Rotated while the next overview still loads.
            Phone.Run(() =>
            {
                overview.StartActivity(typeof(WebshopOverviewActivity));
                // The rotation is queued on the looper rather than called directly, so it runs
                // after StartActivity has returned. The new overview must still end up with the
                // 3-column layout.
                Phone.Looper.Post(_ => Phone.Rotate(), null);
            });
            Assert.Contains("10 items, 3 columns", Phone.Screen());
        }

        [Fact]
        public void TappingAWebshop_OpensItsPartnerLinkElseLogin()
        {
            LogIn();
            // Item 2 in popular order is Sunny Trips, and its partner link ends in the logged-in
            // user's id, 7.
            Phone.Item(2);
            Assert.Equal(new[] { "https://sunnytrips.example/?partner=7" }, Phone.Browser);

            // EndSession refreshes the token behind the app's back, so the app's next request uses
            // the old token and is refused.
            StandIns.EndSession();
            Phone.Item(0);
            AssertLoginScreen("Your session has ended. Please log in again.");
            // A refused request not only returns to login but also wipes every saved preference.
            Assert.Empty(Preferences.All);
        }

        [Fact]
        public void Drawer_HoldsTheListsCategoriesAndLogOut()
        {
            LogIn();
            var screen = Phone.Screen();

            // Lines are trimmed before comparing, so indentation in the dump does not matter. The
            // first group holds the three built-in lists and then the service's five categories,
            // so Fashion is child 3 and Books child 7.
            Assert.Contains(string.Join("\n", "[0] helpMenuGroupText: \"Categories\"", "[0 0] helpMenuChildText: \"Most popular\"",
                "[0 1] helpMenuChildText: \"Best cashback\"", "[0 2] helpMenuChildText: \"Recommended\"",
                "[0 3] helpMenuChildText: \"Fashion\""), string.Join("\n", screen.Split('\n').Select(l => l.Trim())));
            Assert.Contains("[0 7] helpMenuChildText: \"Books\"", screen);
            Assert.Contains("[1] helpMenuGroupText: \"Other\"", screen);
            Assert.Contains("[1 0] helpMenuChildText: \"Log out\"", screen);
        }

        [Fact]
        public void BuiltInList_FillsTheGridAndClosesTheDrawer()
        {
            LogIn();
            Phone.Drawer(0, 1);

            Assert.Equal("Best cashback", Phone.Top.Title);
            Assert.Equal(new[] { "City Hotels", "Camping Store", "Sunny Trips" }, Names().Take(3));
            Assert.Contains("drawer_layout: closed", Phone.Screen());
        }

        [Fact]
        public void Category_FillsTheGridOrShowsNoneFoundWhileTheSessionIsValid()
        {
            LogIn();
            Phone.Drawer(0, 3);
            Assert.Equal("Fashion", Phone.Top.Title);
            Assert.Equal(new[] { "Shoe Corner", "Denim Store", "Sport Corner" }, Names());

            Phone.Drawer(0, 7);
            Assert.Equal("Books", Phone.Top.Title);
            // An empty category shows one placeholder row with its cashback view invisible, and
            // tapping that row opens nothing.
            Assert.Equal(new[] { "No webshops found" }, Names());
            Assert.Equal(ViewStates.Invisible, Cashback(0).Visibility);
            Phone.Item(0);
            Assert.Empty(Phone.Browser);

            StandIns.EndSession();
            // The client's category fetch gives an empty list on a refused request (see
            // CoreTests). This test therefore needs the app to notice the ended session rather
            // than just show "No webshops found".
            Phone.Drawer(0, 7);
            AssertLoginScreen("Your session has ended. Please log in again.");
        }

        [Fact]
        public void LogOut_ClearsTheSavedSession()
        {
            LogIn();
            // Group 1, child 0 is Log out.
            Phone.Drawer(1, 0);

            Assert.IsType<MainActivity>(Phone.Top);
            Assert.Equal(ViewStates.Gone, Phone.Find<TextView>("login_error").Visibility);
            Assert.Empty(Preferences.All);
        }

        [Fact]
        public void Search_ShowsMatchesOrNoneFoundAndTheNextListRecyclesRight()
        {
            LogIn();
            Phone.Drawer(0, 2);
            Phone.Search("corner");
            // A search replaces the built-in list's title with the default "Webshops".
            Assert.Equal("Webshops", Phone.Top.Title);
            Assert.Equal(new[] { "Shoe Corner", "Sport Corner" }, Names());

            Phone.Search("nothing like it");
            Assert.Equal(new[] { "No webshops found" }, Names());
            // An offline search shows the placeholder instead of keeping the earlier matches.
            StandIns.Offline(() => Phone.Search("corner"));
            Assert.Equal(new[] { "No webshops found" }, Names());

            Phone.Drawer(0, 3);
            // A placeholder holder may be reused for this real row, so its cashback view must be
            // made visible again.
            Assert.Equal(ViewStates.Visible, Cashback(0).Visibility);
            Phone.Item(0);
            Assert.Equal(new[] { "https://shoecorner.example/?partner=7" }, Phone.Browser);

            StandIns.EndSession();
            Phone.Search("corner");
            // Search reports an ended session by sending the user back to login, like the other
            // lists.
            AssertLoginScreen("Your session has ended. Please log in again.");
        }
    }
}
