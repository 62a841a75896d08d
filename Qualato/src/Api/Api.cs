using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Qualato.Utils;
using Qualato.Constants;
using Newtonsoft.Json;

namespace Qualato.Api
{
    public class Api
    {
        /// <summary>
        /// Call a method from our WPU (webservices)
        /// </summary>
        /// <typeparam name="TResult">The model of the object that is returned</typeparam>
        /// <param name="service">Which WPU service to call</param>
        /// <param name="method">Which method of the service to call</param>
        /// <param name="parameters">Other parameters that are required for this api call (key value pairs, so 'age', '25')</param>
        /// <param name="authData">Should the api also include our user_id and token to be authenticated</param>
        public async Task<ApiResult<TResult>> Call<TResult> (string service, string method, Dictionary<string, string> parameters, bool authData = true) where TResult : class
        {
            var url = UrlConstants.ApiUrl + service + ".php?method=" + method;

            if (parameters != null)
            {
                foreach (var item in parameters)
                {
                    url += "&" + item.Key.UrlEncode() + "=" + item.Value.UrlEncode();
                }
            }

            if (authData)
            {
                url += string.Format("&user_id={0}&token={1}", Session.UserId, Session.Token.UrlEncode());
            }

            var http = new HttpClient
            {
                Timeout = System.TimeSpan.FromSeconds(15)
            };

            http.DefaultRequestHeaders.Add("Accept", "application/json");

            try
            {
                var httpResult = await http.GetAsync(url);
                var response = await httpResult.Content.ReadAsStringAsync();

                // An empty body, as with an error status, reads as null and counts as invalid data.
                return JsonConvert.DeserializeObject<ApiResult<TResult>>(response) ?? new ApiResult<TResult>(false, "invalid_data");
            }
            catch (System.Exception)
            {
                return new ApiResult<TResult>(false, "invalid_data");
            }
        }
    }

    public class ApiResult<TResult> where TResult: class
    {
        public bool Success { get; set; }
        public string Reason { get; set; }
        public TResult Result { get; set; }

        public ApiResult()
        {
            
        }

        public ApiResult(bool success, string reason = "", TResult result = null)
        {
            Success = success;
            Reason = reason;
            Result = result;
        }
    }
}
