namespace Qualato.Constants
{
    public static class UrlConstants
    {
        public const string ApiVersion = "v1";
        /// <summary>
        /// The service's base URL from QUALATO_API_URL (for example http://127.0.0.1:5080/), else the live service.
        /// </summary>
        public static string ApiUrl => (System.Environment.GetEnvironmentVariable("QUALATO_API_URL") ?? "https://api.shop-rewards.example/") + ApiVersion + "/Services/";
        
        public const string ForgotPassword = "https://shop-rewards.example/forgot-password";
        public const string CreateAccount = "https://shop-rewards.example/register-member";
    }
}
