/*
 * Carries the SessionValid reply; UserService reads only Valid, and ValidUntil stays null when the
 * reply omits valid_until.
 */
using Newtonsoft.Json;
namespace Qualato.Models.UserService
{
    ///<summary>
    ///Doesn't include userId
    ///</summary>
    public class SessionValidModel
    {
        [JsonProperty("valid")]
        public bool Valid { get; set; }
        
        [JsonProperty("valid_until")]
        public int? ValidUntil { get; set; }

        public SessionValidModel()
        {

        }
    }
}
