/*
 * Describes one webshop as returned by the WebshopService list and search calls, with every field,
 * including the cashback figure, kept as the string from the JSON.
 */
using Newtonsoft.Json;

namespace Qualato.Models.WebshopService
{
    public class WebshopModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("webshopName")]
        public string WebshopName { get; set; }
        [JsonProperty("webshopImage")]
        public string WebshopImage { get; set; }
        [JsonProperty("maxCashback")]
        public string MaxCashback { get; set; }
        [JsonProperty("url")]
        public string Url { get; set; }

        public WebshopModel()
        {
            
        }

        /// <summary>
        /// Fills every field directly, for building a webshop without deserializing.
        /// </summary>
        public WebshopModel(string id, string webshopName, string webshopImage, string maxCashback, string url)
        {
            Id = id;
            WebshopName = webshopName;
            WebshopImage = webshopImage;
            MaxCashback = maxCashback;
            Url = url;
        }
    }
}
