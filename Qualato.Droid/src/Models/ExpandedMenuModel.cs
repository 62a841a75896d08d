/*
 * Java-backed holder pairing a menu icon name with an integer icon image.
 */
using Java.Lang;

namespace Qualato.Droid.Models
{
    public class ExpandedMenuModel : Object
    {
        public string IconName { get; set; }
        public int IconImg { get; set; }
    }
}
