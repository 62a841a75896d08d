/*
 * Wraps the UserService web service and keeps the static Session in step with it. Login and
 * RefreshToken send their credentials without auth data and, on success, store the returned token
 * and user id in Session. GetMyUserData and SessionValid go out with the Session values that Call
 * appends, so those values must be set first.
 */
using System.Threading.Tasks;
using Qualato.Constants;
using System.Collections.Generic;
using System;

namespace Qualato.Api
{
    public class UserService : Api
    {
     private const string SERVICE_NAME = "UserService";

        public UserService()
        {
        }

        public async Task<ApiResult<Models.UserService.LoginModel>> Login(string username, string password, Device device)
        {
            // Passing false keeps Call from appending Session's user id and token, which may not
            // exist yet.
            var result = await Call<Models.UserService.LoginModel>(SERVICE_NAME, "Login", new Dictionary<string, string>
            {
                { "username", username },
                { "password", password },
                { "device", device.ToString() }
            }, false);

            if (!result.Success)
            {
                return result;
            }

            Session.Token = result.Result.Token;
            Session.UserId = result.Result.UserId;

            return result;
        }


        public async Task<ApiResult<Models.UserDataModel>> GetMyUserData()
        {
            var result = await Call<Models.UserDataModel>(SERVICE_NAME, "GetMyUserData", null);

            if(result.Success)
            {
                Session.UserData = result.Result;
            }

            return result;
        }

        public async Task<bool> SessionValid(string token, int userId)
        {
            // Call reads auth data from Session, so these are set before the request and stay set
            // even when the check finds the session invalid.
            Session.Token = token;
            Session.UserId = userId;

            var result = await Call<Models.UserService.SessionValidModel>(SERVICE_NAME, "SessionValid", null);

            // Any failed call, including a timeout or an unreadable reply that Call turns into
            // Success false, gives false.
            return result.Success && result.Result.Valid;
        }

        public async Task<ApiResult<Models.UserService.LoginModel>> RefreshToken(string token, int userId, Device device)
        {
            var result = await Call<Models.UserService.LoginModel>(SERVICE_NAME, "RefreshToken", new Dictionary<string, string>
            {
                { "user_id", userId.ToString() },
                { "token", token },
                { "device", device.ToString() }
            }, false);

            if(result.Success)
            {
                Session.Token = result.Result.Token;
                Session.UserId = result.Result.UserId;
            }

            return result;
        }

    }
}
