/*
 * A drop-down of check boxes that lets the user pick several extensions, with a first entry that
 * stands for all of them. The constructor fills ItemsSource from the global user list, and that
 * rebuilds the check boxes as Node objects bound to MultiSelectCombo. Clicks keep the all entry in
 * step with the others, copy the ticks into SelectedItems and rewrite Text. Setting SelectedItems
 * or Text from outside goes the other way through the change callbacks and ticks the matching
 * nodes, so both properties and the node list stay in step.
 */
using ExtensionDialer.DC;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Windows
{
    /// <summary>
    /// Interaction logic for MultiSelctComboBoxWithExtshion.xaml
    /// </summary>
    public partial class MultiSelctComboBoxWithExtshion : UserControl
    {
        /// <summary>
        /// Nodes shown by the drop-down. When ItemsSource is not empty, the first node is the all
        /// entry, followed by one node per key.
        /// </summary>
        ObservableCollection<Node> _nodeList;
        public string allSelected;
        public string AllSelected { get; set; }
        /// <summary>
        /// Keys become the check box titles, and values are carried over into SelectedItems.
        /// </summary>
        public static DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(Dictionary<string, object>),
            typeof(MultiSelctComboBoxWithExtshion),
            new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnItemsSourceChanged)));
        /// <summary>
        /// Holds the ticked subset of ItemsSource, key for key, without the all entry.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty = DependencyProperty.Register("SelectedItems",
            typeof(Dictionary<string, object>),
            typeof(MultiSelctComboBoxWithExtshion),
            new FrameworkPropertyMetadata(null, OnSelectedItemsChanged));
        public Dictionary<string, object> ItemsSource
        {
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
            get
            {
                return (Dictionary<string, object>)GetValue(ItemsSourceProperty);
            }
        }
        public Dictionary<string, object> SelectedItems
        {
            set
            {
                SetValue(SelectedItemsProperty, value);
            }
            get
            {
                return (Dictionary<string, object>)GetValue(SelectedItemsProperty);
            }
        }
        /// <summary>
        /// Comma-separated titles of the ticked nodes, or the AllSelected label, or DefaultText
        /// when nothing is ticked.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string),
            typeof(MultiSelctComboBoxWithExtshion), new UIPropertyMetadata(string.Empty, new PropertyChangedCallback(OnTextChanged)));
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public static readonly DependencyProperty DefaultTextProperty = DependencyProperty.Register("DefaultText", typeof(string),
            typeof(MultiSelctComboBoxWithExtshion), new UIPropertyMetadata(string.Empty));
        public string DefaultText
        {
            get { return (string)GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }
        private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiSelctComboBoxWithExtshion comboBox = (MultiSelctComboBoxWithExtshion)d;
            comboBox.SetText();
        }
        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiSelctComboBoxWithExtshion comboBox = (MultiSelctComboBoxWithExtshion)d;
            comboBox.DisplayInControl();
        }
        private static void OnSelectedItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultiSelctComboBoxWithExtshion comboBox = (MultiSelctComboBoxWithExtshion)d;
            comboBox.SelectNodes();
            comboBox.SetText();
        }

        /// <summary>
        /// Raised after each check box click, once SelectedItems and Text are updated, with the
        /// clicked check box as sender.
        /// </summary>
        public event RoutedEventHandler selectedChange;

        public MultiSelctComboBoxWithExtshion()
        {
            InitializeComponent();
            _nodeList = new ObservableCollection<Node>();
            Dictionary<string, object> extensions = new Dictionary<string, object>();
            // Keeps only the first user for each extension and skips duplicates; the key is the
            // extension and the value is the user's name.
            foreach (var user in global.Global.users)
            {
                if (extensions.Where(x => x.Key == user.Extension).Count() <= 0)
                    extensions.Add(user.Extension, user.Name);
            }
            // Setting ItemsSource runs DisplayInControl through OnItemsSourceChanged while
            // AllSelected is still unset. That is why DisplayInControl is called again below, so
            // the all entry gets its label.
            ItemsSource = extensions;
            AllSelected = "כל השלוחות";
            DisplayInControl();
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var cb = (CheckBox)sender;


            // A click on the all entry ticks or unticks every node, itself included.
            if (cb.Content == AllSelected)
            {
                if (cb.IsChecked.Value)
                {
                    foreach (var node in _nodeList)
                    {
                        node.IsSelected = true;
                    }
                }
                else
                {
                    foreach (var node in _nodeList)
                    {
                        node.IsSelected = false;
                    }
                }
            }
            else
            {
                // Counts the ticked extension nodes, and the all entry is ticked only when every
                // one of them is. For example, three extensions give four nodes, so ticking the
                // third one gives 3 == 4 - 1.
                int count = 0;
                foreach (var node in _nodeList)
                {
                    if (node.IsSelected && node.Title != AllSelected)
                        count += 1;
                }

                if (count == _nodeList.Count - 1)
                {
                    _nodeList.FirstOrDefault(i => i.Title == AllSelected).IsSelected = true;
                }
                else
                {
                    _nodeList.FirstOrDefault(i => i.Title == AllSelected).IsSelected = false;
                }
            }

            SetSelectedItems();
            SetText();
            if (selectedChange != null)
                selectedChange(sender, e);
        }

        /// <summary>
        /// Only ticks nodes whose title matches a key. Nodes that are already ticked stay ticked,
        /// and keys with no matching node are ignored.
        /// </summary>
        public void SelectNodes()
        {
            if (SelectedItems == null)
                return;
            foreach (var keyValue in SelectedItems)
            {
                var selectedNode = _nodeList.FirstOrDefault(i => i.Title == keyValue.Key);
                if (selectedNode != null)
                    selectedNode.IsSelected = true;
            }
        }

        /// <summary>
        /// Creating a new dictionary through the setter fires OnSelectedItemsChanged. After that,
        /// the same instance is cleared and refilled, which fires no callback.
        /// </summary>
        private void SetSelectedItems()
        {
            if (SelectedItems == null)
                SelectedItems = new Dictionary<string, object>();
            SelectedItems.Clear();
            foreach (var node in _nodeList)
            {
                // Values are looked up in ItemsSource by title, so every ticked title must be an
                // ItemsSource key.
                if (node.IsSelected && node.Title != AllSelected && ItemsSource.Count > 0)
                {
                    SelectedItems.Add(node.Title, ItemsSource[node.Title]);
                }
            }
        }

        /// <summary>
        /// Rebuilds the nodes from scratch with the all entry first, so earlier ticks are lost.
        /// </summary>
        public void DisplayInControl()
        {
            _nodeList.Clear();
            if (ItemsSource.Count > 0)
            {
                _nodeList.Add(new Node(AllSelected));
            }
            foreach (var keyValue in ItemsSource)
            {
                var node = new Node(keyValue.Key);
                _nodeList.Add(node);
            }
            MultiSelectCombo.ItemsSource = _nodeList;
        }

        /// <summary>
        /// Clears the ticks and empties SelectedItems in place, which fires no change callback, so
        /// Text keeps its old value until SetText runs again.
        /// </summary>
        public void UnselSelectedAll()
        {
            foreach (var node in _nodeList)
            {
                node.IsSelected = false;
            }
            if (SelectedItems != null)
                SelectedItems.Clear();
        }

        private void SetText()
        {
            if (SelectedItems != null)
            {


                StringBuilder displayText = new StringBuilder();
                foreach (var node in _nodeList)
                {
                    // A ticked all entry throws away any titles gathered so far and ends the loop,
                    // so the text is just the label.
                    if (node.IsSelected && node.Title == AllSelected)
                    {
                        displayText = new StringBuilder();

                        displayText.Append(AllSelected);
                        break;
                    }
                    if (node.IsSelected && node.Title != AllSelected)
                    {
                        displayText.Append(node.Title);
                        displayText.Append(',');
                    }
                }
                // For example, ticks on 101 and 102 give "101,102," and then "101,102"; no ticks
                // give DefaultText at once, so setting Text does not start another round.
                string text = displayText.ToString().TrimEnd(new char[] { ',' });
                Text = string.IsNullOrEmpty(text) ? DefaultText : text;
            }
            else
            {
                // With no SelectedItems yet, Text is read the other way. The label ticks every
                // node; otherwise each comma-separated part ticks the node with that title.
                // SetSelectedItems then builds the dictionary from those ticks.
                if (Text == AllSelected)
                {
                    foreach (var node in _nodeList)
                    {
                        node.IsSelected = true;
                    }
                }
                else if (Text != null)
                {
                    foreach (var node in _nodeList)
                    {
                        if (Text.Split(',').Contains(node.Title))
                        {
                            node.IsSelected = true;
                        }
                    }
                }
                SetSelectedItems();
            }
            // Setting Text here calls SetText again through OnTextChanged. The round ends because
            // setting the same value raises no further change.
            if (string.IsNullOrEmpty(Text))
            {
                Text = DefaultText;
            }
        }

        public string GetText()
        {
            return Text;
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
