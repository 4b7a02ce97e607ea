/*
 * Binding converter that turns a value into a dictionary keyed by extension number or page name,
 * with the user's name or the page's id as the value, looked up in Global.users and Global.pages.
 * Each of two fixed marker strings selects every user or every page. Any other string is read as a
 * comma-separated list of keys.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using @global;

namespace Windows
{
    class ItmesConvertor:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var Extensions = new Dictionary<string, object>();
                if (System.Convert.ToString(value) == "כל השלוחות")
                {
                    foreach (var item in Global.users)
                    {
                        if (!Extensions.ContainsKey(item.Extension))
                            Extensions.Add(item.Extension, item.Name);
                    }
                }
                
                else if (System.Convert.ToString(value) == "הכל")
                {
                    foreach (var item in Global.pages)
                    {
                        // Unlike the users branch, this one has no duplicate check. A repeated
                        // page name makes Add throw, and the converter returns false.
                        Extensions.Add(item.Name, item.Id);
                    }
                }
                else if (value != null)
                {
                    // Pieces are matched exactly, without trimming. "101,102" gives two lookups,
                    // but " 102" matches only a key stored with that space. A user extension wins
                    // over a page with the same name. Unknown pieces are dropped and repeated
                    // pieces are skipped.
                    var item = (value as string).Split(',');
                    foreach (var ex in item)
                    {
                        if (Extensions.ContainsKey(ex))
                            continue;
                        if (Global.users.Any(x => x.Extension == ex))
                            Extensions.Add(ex, Global.users.Where(x => x.Extension == ex).FirstOrDefault().Name);
                        else if (Global.pages.Any(x => x.Name == ex))
                            Extensions.Add(ex, Global.pages.Where(x => x.Name == ex).FirstOrDefault().Id);
                    }
                }
                // A null value reaches here with an empty dictionary, because Convert.ToString
                // gives an empty string that matches neither marker.
                return Extensions;
            }
            catch (Exception)
            {
                // Also reached for a non-string value: the as-cast gives null and Split throws.
                return false;
            }

        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
