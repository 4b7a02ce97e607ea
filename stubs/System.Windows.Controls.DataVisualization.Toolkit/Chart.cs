// Stand-in for the WPF Toolkit's charting Chart: a small working replacement written from this program's callers.
// A titled frame whose content is the series it draws.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// Shows Title above its content (a PieSeries in this program's XAML). The series takes
    /// the chart's DataContext as usual.
    /// </summary>
    public class Chart : ContentControl
    {
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(object), typeof(Chart));

        public Chart()
        {
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            FrameworkElementFactory title = new FrameworkElementFactory(typeof(ContentPresenter));
            title.SetValue(DockPanel.DockProperty, Dock.Top);
            title.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            title.SetValue(MarginProperty, new Thickness(0, 0, 0, 4));
            title.SetValue(TextElement.FontWeightProperty, FontWeights.Bold);
            title.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(TitleProperty));
            panel.AppendChild(title);
            panel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            Template = new ControlTemplate(typeof(Chart)) { VisualTree = panel };
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
    }
}
