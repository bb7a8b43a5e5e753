using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SyveTo.Common.UI.Panes.UI
{
    /// <summary>
    /// The recipients box: contacts and groups are BaseItems, numbers typed into it become
    /// Ref&lt;string&gt; items when Enter, space, comma or semicolon is pressed or the box loses focus.
    /// Each item shows as a tag with a button that removes it.
    /// </summary>
    public class PhoneTagBox : UserControl
    {
        /// <summary>
        /// Invariant: items[i] is drawn by panel.Children[i], and the input box is always the
        /// panel's last child.
        /// </summary>
        readonly List<object> items = new List<object>();
        readonly WrapPanel panel = new WrapPanel();
        readonly TextBox input = new TextBox { MinWidth = 90, BorderThickness = new Thickness(0), VerticalContentAlignment = VerticalAlignment.Center };

        public PhoneTagBox()
        {
            panel.Children.Add(input);
            Content = new Border
            {
                BorderBrush = Brushes.Gray,
                BorderThickness = new Thickness(1),
                Padding = new Thickness(2),
                Child = new ScrollViewer { MaxHeight = 90, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = panel }
            };
            input.PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Enter || e.Key == Key.Space || e.Key == Key.OemComma || e.Key == Key.OemSemicolon)
                {
                    AddTyped();
                    // Handled, so the separator key is not typed into the box.
                    e.Handled = true;
                }
                else if (e.Key == Key.Back && input.Text.Length == 0 && items.Count > 0)
                    RemoveAt(items.Count - 1);
            };
            input.LostFocus += (s, e) => AddTyped();
        }

        void AddTyped()
        {
            // Pasted text holding several numbers gives one item each; typed numbers get no
            // validation or duplicate check.
            foreach (var number in input.Text.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                InsertItem(new Ref<string>(number.Trim()));
            input.Text = "";
        }

        public IEnumerable<object> GetItems()
        {
            // A copy, so callers cannot change the list out of step with the panel.
            return items.ToList();
        }

        public void InsertItem(object item)
        {
            var remove = new Button { Content = "×", Padding = new Thickness(3, 0, 3, 0), Margin = new Thickness(3, 0, 0, 0), BorderThickness = new Thickness(0), Background = Brushes.Transparent };
            var tag = new Border
            {
                Background = new SolidColorBrush(Color.FromRgb(0xE3, 0xEC, 0xF7)),
                CornerRadius = new CornerRadius(3),
                Margin = new Thickness(1),
                Padding = new Thickness(4, 1, 1, 1),
                ToolTip = (item as BaseItem)?.ItemToolTip,
                Child = new StackPanel { Orientation = Orientation.Horizontal, Children = { new TextBlock { Text = item.ToString(), VerticalAlignment = VerticalAlignment.Center }, remove } }
            };
            // Found by reference at click time, so the clicked one is removed even among equal
            // items and after earlier removals shift indexes.
            remove.Click += (s, e) => RemoveAt(items.FindIndex(x => ReferenceEquals(x, item)));
            items.Add(item);
            // Inserted before the input so the input stays last and indexes keep matching items.
            panel.Children.Insert(panel.Children.Count - 1, tag);
        }

        /// <summary>
        /// Removes the item when the box holds it, else adds it.
        /// </summary>
        public void AddOrRemove(BaseItem item)
        {
            // Matches by Equals, unlike the remove button, which matches by reference.
            var index = items.FindIndex(x => x.Equals(item));
            if (index >= 0) RemoveAt(index); else InsertItem(item);
        }

        public void AddIfNotExist(BaseItem item)
        {
            if (!items.Any(x => x.Equals(item)))
                InsertItem(item);
        }

        public void ClearItems()
        {
            while (items.Count > 0)
                RemoveAt(0);
        }

        void RemoveAt(int index)
        {
            // FindIndex gives -1 when the item is already gone; that is ignored.
            if (index < 0) return;
            items.RemoveAt(index);
            panel.Children.RemoveAt(index);
        }
    }
}
