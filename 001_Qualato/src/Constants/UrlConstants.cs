namespace Qualato.Constants
{
    public static class UrlConstants
    {
        public const string ApiVersion = "v1";
        public const string ApiUrl = "https://api.shop-rewards.example/" + ApiVersion + "/Services/";
        
        public const string ForgotPassword = "https://shop-rewards.example/forgot-password";
        public const string CreateAccount = "https://shop-rewards.example/register-member";
    }
}
