[assembly: Android.Runtime.ResourceDesigner("Qualato.Droid.Resource", IsApplication = true)]

namespace Qualato.Droid
{
    public partial class Resource
    {
        public partial class Dimension
        {
            public const int item_offset = 0x7f060000;
        }

        public partial class Drawable
        {
            public const int icon = 0x7f020000;
        }

        public partial class Id
        {
            public const int allWebshopList = 0x7f050000;
            public const int drawerList = 0x7f050001;
            public const int drawer_layout = 0x7f050002;
            public const int helpMenuChildText = 0x7f050003;
            public const int helpMenuGroupText = 0x7f050004;
            public const int login_buttonCreateAccount = 0x7f050005;
            public const int login_buttonForgot = 0x7f050006;
            public const int login_buttonLogIn = 0x7f050007;
            public const int login_error = 0x7f050008;
            public const int login_password = 0x7f050009;
            public const int login_username = 0x7f05000a;
            public const int nav_email = 0x7f05000b;
            public const int nav_username = 0x7f05000c;
            public const int search_toolbar = 0x7f05000d;
            public const int toolbar = 0x7f05000e;
            public const int webshopCashback = 0x7f05000f;
            public const int webshopImage = 0x7f050010;
            public const int webshopName = 0x7f050011;
        }

        public partial class Layout
        {
            public const int HelpMenuChild = 0x7f030000;
            public const int HelpMenuHeader = 0x7f030001;
            public const int Login = 0x7f030002;
            public const int WebshopOverview = 0x7f030003;
            public const int WebshopSearchModel = 0x7f030004;
        }

        public partial class Menu
        {
            public const int toolbarmenu = 0x7f0a0000;
        }

        public partial class String
        {
            public const int App_SessionToken = 0x7f040000;
            public const int App_UserId = 0x7f040001;
            public const int best_cashback = 0x7f040002;
            public const int category = 0x7f040003;
            public const int connector = 0x7f040004;
            public const int defaultName = 0x7f040005;
            public const int defaultToolbarTitle = 0x7f040006;
            public const int invalid_data = 0x7f040007;
            public const int invalid_login = 0x7f040008;
            public const int invalid_session = 0x7f040009;
            public const int invalid_token = 0x7f04000a;
            public const int LoggingInMessage = 0x7f04000b;
            public const int LoggingInTitle = 0x7f04000c;
            public const int logout = 0x7f04000d;
            public const int navigation_drawer_close = 0x7f04000e;
            public const int navigation_drawer_open = 0x7f04000f;
            public const int no_username_password = 0x7f040010;
            public const int noneFound = 0x7f040011;
            public const int other = 0x7f040012;
            public const int populair_webshops = 0x7f040013;
            public const int recommended_webshops = 0x7f040014;
            public const int search = 0x7f040015;
            public const int toolbarTitle = 0x7f040016;
        }
    }
}
