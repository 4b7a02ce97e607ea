using System.Windows.Controls;

namespace Windows
{
    /// <summary>The busy spinner of Login, main4, Response and CentralizedReports.</summary>
    public partial class RounderProgressBarControl : UserControl
    {
        public RounderProgressBarControl()
        {
            InitializeComponent();
        }
    }
}
