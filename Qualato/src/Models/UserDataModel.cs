/*
 * Holds the signed-in user's profile, read from JSON keys such as data_firstname, and joins its
 * name parts into a display name.
 */
using Qualato.Utils;
using Newtonsoft.Json;

namespace Qualato.Models
{
    public class UserDataModel
    {
        [JsonProperty("data_firstname")]
        public string Firstname { get; set; }
        [JsonProperty("data_insertion")]
        public string Insertion { get; set; }
        [JsonProperty("data_lastname")]
        public string Lastname { get; set; }
        [JsonProperty("user_email")]
        public string Email { get; set; }

        public string FullName
        { 
            get
            {
                // With "Eva", "van" and "Dam" this yields "Eva van Dam"; with a null or empty
                // insertion it yields "Eva Dam", because IsEmpty drops the second space.
                return Firstname + " " + Insertion + (Insertion.IsEmpty() ? "" : " ") + Lastname;
            } 
        }

        public UserDataModel()
        {
            
        }

        public UserDataModel(string firstname, string insertion, string lastname)
        {
            Firstname = firstname;
            Insertion = insertion;
            Lastname = lastname;
        }
    }
}
