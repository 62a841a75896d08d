/*
 * Holds the user id and token that Login and RefreshToken copy into Session.
 */
using Newtonsoft.Json;

namespace Qualato.Models.UserService
{
    public class LoginModel
    {
        [JsonProperty("userid")]
        public int UserId { get; set; }
        [JsonProperty("token")]
        public string Token { get; set; }

        public LoginModel()
        {
            
        }
    }
}
