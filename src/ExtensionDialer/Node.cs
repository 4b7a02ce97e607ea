using System.ComponentModel;

namespace ExtensionDialer.DC
{
    /// <summary>One entry of the multi-select combo box: its title and whether it is ticked.</summary>
    public class Node : INotifyPropertyChanged
    {
        private bool isSelected;

        public Node(string title)
        {
            Title = title;
        }

        public string Title { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
