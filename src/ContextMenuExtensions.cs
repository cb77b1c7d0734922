/*
 * Adds clickable items to a WPF context menu. One kind mirrors a boolean application setting and
 * flips and saves that setting on each click. The other kind can toggle its own check mark. Both
 * kinds then call an optional caller handler with the click's sender and event args.
 */
using System.Windows;
using System.Windows.Controls;

namespace SelvaTro
{
    public static class ContextMenuExtensions
    {
        /// <summary>
        /// settingsKey must name a bool entry in the application settings, since its value is cast
        /// to bool both when the item is built and on every click.
        /// </summary>
        public static void AddMenueItemSetting(this ContextMenu contextMenu, string header,    string settingsKey, RoutedEventHandler? eventHandler = null) 
        {
            var menuItem = new MenuItem
            {
                Header = header,
                IsChecked = (bool)Properties.Settings.Default[settingsKey],
                IsCheckable = false
            };

            menuItem.Click += (sender, e) =>
            {
                menuItem.IsChecked = !menuItem.IsChecked;
                Properties.Settings.Default[settingsKey] = !(bool)Properties.Settings.Default[settingsKey];
                Properties.Settings.Default.Save();
                // The caller's handler runs after Save, so it already sees the flipped, persisted
                // value.
                eventHandler?.Invoke(sender, e);
            };

            contextMenu.Items.Add(menuItem);
        }



        public static void AddMenueItem(this ContextMenu contextMenu, string header, RoutedEventHandler? eventHandler = null,     bool isChecked = false, bool isCheckable = true)  
        {
            var menuItem = new MenuItem
            {
                Header = header,
                IsChecked = isChecked,
                IsCheckable = isCheckable
            };

            menuItem.Click += (sender, e) =>
            {
                // Items built with isCheckable false are not flipped here, so this handler leaves
                // them with whatever isChecked they were given.
                if (menuItem.IsCheckable == true)
                {
                    menuItem.IsChecked = !menuItem.IsChecked;
                }
                eventHandler?.Invoke(sender, e);
            };

            contextMenu.Items.Add(menuItem);
        }
    }
}
