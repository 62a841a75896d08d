/*
 * Holds a webshop category's name and id, the id being what GetWebshopsByCategory takes.
 */
using Newtonsoft.Json;

namespace Qualato.Models.WebshopService
{
    public class CategoryModel
    {
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("id")]
        public string Id { get; set; }

        public CategoryModel()
        {
            
        }
    }
}
