using System.Collections.ObjectModel;

namespace @global
{
    /// <summary>The users shown in the grid of the users' settings.</summary>
    public class Privileges : ObservableCollection<Privilege>
    {
    }
}
