/*
 * Holds the single url returned by GetWebshopPartnerUrl.
 */
using Newtonsoft.Json;

namespace Qualato.Models.WebshopService
{
    public class WebshopUrlModel
    {
        [JsonProperty("url")]
        public string Url { get; set; }

        public WebshopUrlModel()
        {
            
        }
    }
}
