// Stand-in for TextControl.exe, the outside mail tool that the phone book starts from Items\maiSender\: a small
// working replacement written from this program's callers. It reads from.txt (the sender) and to.txt (one address a
// line) beside it, opens a new mail to the addresses of to.txt in the PC's mail client through a mailto: link, and
// empties both files.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace TextControl
{
    static class Program
    {
        static void Main()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            string from = Path.Combine(folder, "from.txt");
            string to = Path.Combine(folder, "to.txt");
            string[] addresses = File.Exists(to) ? File.ReadAllLines(to).Select(x => x.Trim()).Where(x => x != "").Distinct().ToArray() : new string[0];
            Process.Start("mailto:" + string.Join(",", addresses));
            // A mailto: link has no sender field: the mail client sends from its own account.
            File.WriteAllText(from, "");
            File.WriteAllText(to, "");
        }
    }
}
