/*
 * One drawer group: a header name and its rows, each row a string dictionary.
 */
using System.Collections.Generic;
using Java.Lang;

namespace Qualato.Droid.Models
{
    public class Group : Object
    {
        public string Name { get; set; }
        public IList<IDictionary<string,string>> Items { get; set; }
    }
}
