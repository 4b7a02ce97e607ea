// Stand-in for the WPF Toolkit's charting PieSeries: a small working replacement written from this program's callers.
// Draws one slice per item, sized by the item's dependent value, with a legend of the independent values.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// A pie of ItemsSource: DependentValueBinding gives each item's number (negative or
    /// missing counts as 0), IndependentValueBinding its legend label. The pie is redrawn
    /// whenever ItemsSource or either binding is set.
    /// </summary>
    public class PieSeries : ContentControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(PieSeries),
            new PropertyMetadata(null, (d, e) => ((PieSeries)d).Redraw()));

        private const double Radius = 100;

        private static readonly Brush[] Palette =
        {
            Brushes.SteelBlue, Brushes.IndianRed, Brushes.SeaGreen, Brushes.Goldenrod,
            Brushes.MediumPurple, Brushes.DarkOrange, Brushes.CadetBlue, Brushes.Sienna
        };

        private Binding independentValueBinding;
        private Binding dependentValueBinding;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public Binding IndependentValueBinding
        {
            get { return independentValueBinding; }
            set
            {
                independentValueBinding = value;
                Redraw();
            }
        }

        public Binding DependentValueBinding
        {
            get { return dependentValueBinding; }
            set
            {
                dependentValueBinding = value;
                Redraw();
            }
        }

        private void Redraw()
        {
            List<object> labels = new List<object>();
            List<double> values = new List<double>();
            if (ItemsSource != null)
            {
                foreach (object item in ItemsSource)
                {
                    labels.Add(Read(independentValueBinding, item));
                    object value = Read(dependentValueBinding, item);
                    values.Add(value == null ? 0 : Math.Max(0, Convert.ToDouble(value, CultureInfo.InvariantCulture)));
                }
            }
            double total = 0;
            foreach (double value in values)
                total += value;

            // This stub draws its own legend beside the pie and takes slice colours from a fixed
            // list of eight brushes, whereas in the WPF Toolkit a series hands its legend items to
            // the Chart's legend and gets its colours from the Chart's Palette.
            Canvas pie = new Canvas { Width = 2 * Radius, Height = 2 * Radius };
            StackPanel legend = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(6, 0, 6, 0) };
            double angle = 0;
            for (int i = 0; i < values.Count; i++)
            {
                Brush brush = Palette[i % Palette.Length];
                if (total > 0 && values[i] > 0)
                {
                    double sweep = 360 * values[i] / total;
                    pie.Children.Add(new Path { Fill = brush, Stroke = Brushes.White, StrokeThickness = 1, Data = Slice(angle, sweep) });
                    angle += sweep;
                }
                StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 1, 0, 1) };
                row.Children.Add(new Rectangle { Width = 10, Height = 10, Fill = brush, Margin = new Thickness(0, 0, 4, 0) });
                row.Children.Add(new TextBlock { Text = labels[i] == null ? "" : labels[i].ToString() });
                legend.Children.Add(row);
            }

            Grid grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            Viewbox box = new Viewbox { Child = pie, Margin = new Thickness(4) };
            Grid.SetColumn(legend, 1);
            grid.Children.Add(box);
            grid.Children.Add(legend);
            Content = grid;
        }

        /// <summary>
        /// The slice from startAngle through sweep degrees, clockwise from the top of the circle.
        /// </summary>
        private static Geometry Slice(double startAngle, double sweep)
        {
            Point center = new Point(Radius, Radius);
            if (sweep >= 359.99)
                return new EllipseGeometry(center, Radius, Radius);
            PathFigure figure = new PathFigure { StartPoint = center, IsClosed = true };
            figure.Segments.Add(new LineSegment(PointAt(startAngle), true));
            figure.Segments.Add(new ArcSegment(PointAt(startAngle + sweep), new Size(Radius, Radius), 0, sweep > 180, SweepDirection.Clockwise, true));
            PathGeometry geometry = new PathGeometry();
            geometry.Figures.Add(figure);
            return geometry;
        }

        private static Point PointAt(double angle)
        {
            double radians = angle * Math.PI / 180;
            return new Point(Radius + Radius * Math.Sin(radians), Radius - Radius * Math.Cos(radians));
        }

        /// <summary>
        /// Evaluates the binding's path (and converter) against one item; no binding gives the item itself.
        /// </summary>
        private static object Read(Binding binding, object item)
        {
            if (binding == null)
                return item;
            Binding copy = new Binding { Path = binding.Path, Converter = binding.Converter, ConverterParameter = binding.ConverterParameter, Source = item };
            ValueHolder holder = new ValueHolder();
            BindingOperations.SetBinding(holder, ValueHolder.ValueProperty, copy);
            return holder.GetValue(ValueHolder.ValueProperty);
        }

        private class ValueHolder : DependencyObject
        {
            public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ValueHolder));
        }
    }
}
