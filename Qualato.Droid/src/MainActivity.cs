/*
 * Shows the login screen and sends the user on to the webshop overview. On creation it reads a
 * stored session token and user id from the "main" preferences. If the service confirms them, it
 * passes both to the overview without prompting; otherwise it shows an invalid-session message and
 * leaves the login form active. A manual login checks the input, calls the service, stores the
 * returned token and id for the next start, then opens the overview. The create-account and
 * forgot-password buttons open external URLs.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Qualato.Api;
using Qualato.Constants;
using Qualato.Droid.Utils;
using Qualato.Utils;

namespace Qualato.Droid
{
    /// <summary>
    /// The activity that houses the login screen.
    /// </summary>
    [Activity(Label = "Qualato", MainLauncher = true, Icon = "@drawable/icon")]
    public class MainActivity : Android.Support.V7.App.AppCompatActivity
    {
        /// <summary>
        /// Used by the stored-session check in OnCreate; the login button creates its own service
        /// instance.
        /// </summary>
        private readonly UserService _userService;
        /// <summary>
        /// Assigned in OnCreate before any button handler is attached, so the handlers can rely on
        /// it.
        /// </summary>
        private TextView _errorField;
        
        /// <summary>
        /// Constructor.
        /// </summary>
        public MainActivity()
        {
            _userService = new UserService();
        }
        
        /// <summary>
        /// Initializes the activity.
        /// </summary>
        protected override async void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            SetContentView(Resource.Layout.Login);

            _errorField = FindViewById<TextView>(Resource.Id.login_error);
            
            // Any non-blank "invalid_session" extra from the starting intent makes the message
            // appear, whatever its value.
            if (! string.IsNullOrWhiteSpace(Intent.GetStringExtra("invalid_session")))
            {
                _errorField.Visibility = ViewStates.Visible;
                _errorField.Text = ResourceUtils.GetString(Resource.String.invalid_session);
            }

            int? userid = null;
            string token = PreferenceUtils.GetPreference<string>(Resource.String.App_SessionToken, this, string.Empty, "main");
            // The null userid is passed as the fallback value for this preference.
            userid = PreferenceUtils.GetPreference<int?>(Resource.String.App_UserId, this, userid, "main");

            // Silent login is tried only with a non-empty token and a positive id, so a null id or
            // an id of 0 goes straight to the form.
            if (! StringUtils.IsEmpty(token) && userid != null && userid.Value > 0)
            {
                ProgressDialog spinner = ProgressDialog.Show(this, ResourceUtils.GetString(Resource.String.LoggingInTitle), ResourceUtils.GetString(Resource.String.LoggingInMessage));
                
                // Awaiting keeps the UI thread free while the service checks the session; OnCreate
                // continues afterwards.
                bool valid = await _userService.SessionValid(token, userid.Value);
                
                if (valid)
                {
                    spinner.Dismiss();
                    SilentLogin(token, userid.Value);

                    // Returning here skips attaching the button handlers, because this activity is
                    // finishing.
                    return;
                }

                _errorField.Text = ResourceUtils.GetString(Resource.String.invalid_session);
                _errorField.Visibility = ViewStates.Visible;
                spinner.Hide();

            }

            // Handlers are attached only when no silent login took place.
            FindViewById<Button>(Resource.Id.login_buttonLogIn).Click += LoginButtonOnClick;
            FindViewById<Button>(Resource.Id.login_buttonCreateAccount).Click += CreateButtonOnClick;
	        FindViewById<Button>(Resource.Id.login_buttonForgot).Click += ForgotButtonOnClick;
        }
        
        /// <summary>
        /// When the user clicks the login button.
        /// </summary>
        private async void LoginButtonOnClick(object sender, EventArgs eventArgs)
        {
            string username = FindViewById<EditText>(Resource.Id.login_username).Text.Trim().ToLowerInvariant();
            string password = FindViewById<EditText>(Resource.Id.login_password).Text;
            
            // An empty field or a username that is not an email stops here, before any network
            // call.
            if (StringUtils.IsEmpty(username) || StringUtils.IsEmpty(password) || ! StringUtils.IsEmail(username))
            {
                _errorField.Visibility = ViewStates.Visible;
                _errorField.Text = ResourceUtils.GetStringByName("no_username_password");
                
                return;
            }

            ProgressDialog spinner = ProgressDialog.Show(this, ResourceUtils.GetString(Resource.String.LoggingInTitle), ResourceUtils.GetString(Resource.String.LoggingInMessage));

            ApiResult<Qualato.Models.UserService.LoginModel> loginResult = await new UserService().Login(username, password, Device.Android);

            if (loginResult.Success)
            {
                // Saving the token and id under "main" lets the next OnCreate log in silently;
                // Apply commits both values.
                PreferenceUtils.SetPreference(Resource.String.App_SessionToken, loginResult.Result.Token, this, "main");
                PreferenceUtils.SetPreference(Resource.String.App_UserId, loginResult.Result.UserId, this, "main");
                PreferenceUtils.Apply();

                spinner.Dismiss();
                StartActivity(typeof (WebshopOverviewActivity));
                // Finishing removes the login screen, so Back from the overview does not return to
                // it.
                Finish();
            }
            else
            {
                spinner.Hide();
                // The failure reason is used as a string resource name to look up the message
                // shown.
                string message = ResourceUtils.GetStringByName(loginResult.Reason);
                
                _errorField.Visibility = ViewStates.Visible;
                _errorField.Text = message;
            }
        }

        /// <summary>
        /// Logs the user in without re-prompting the user to enter their credentials, when sessions persist.
        /// </summary>
        private void SilentLogin(string token, int userId)
        {
            Intent intent = new Intent(this, typeof(WebshopOverviewActivity));
            // Packs the id and token into one "refresh" extra, so id 42 with token "abc" becomes
            // "42|abc".
            intent.PutExtra("refresh", userId + "|" + token);

            StartActivity(intent);
            Finish();
        }
        
        /// <summary>
        /// When the user clicks the 'Create account' button.
        /// </summary>
        private void CreateButtonOnClick(object sender, EventArgs eventArgs)
        {
			// A view intent for the URL lets the system pick an app that can open it.
			Intent registerIntent = new Intent(Intent.ActionView, AndroidStringUtils.ToAndroidUri(UrlConstants.CreateAccount));
			StartActivity(registerIntent);
        }

        
        /// <summary>
        /// When the user clicks the 'Forgot' button.
        /// </summary>

		private void ForgotButtonOnClick(object sender, EventArgs eventArgs)
		{
			Intent forgotIntent = new Intent(Intent.ActionView, AndroidStringUtils.ToAndroidUri(UrlConstants.ForgotPassword));
			StartActivity(forgotIntent);
		}
    }
}
