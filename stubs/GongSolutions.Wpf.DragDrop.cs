// Replaces GongSolutions.Wpf.DragDrop (the attached DragDrop.IsDragSource and DragDrop.IsDropTarget):
// a small stand-in with only what SelvaTro's lists use, handing on to WPF's own drag and drop. A row
// dragged inside a list is moved within the list's bound ObservableCollection by its Move, so a
// CollectionChanged listener (the undo manager) sees one Move.
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace GongSolutions.Wpf.DragDrop
{
    public static class DragDrop
    {
        public static readonly DependencyProperty IsDragSourceProperty = DependencyProperty.RegisterAttached(
            "IsDragSource", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty = DependencyProperty.RegisterAttached(
            "IsDropTarget", typeof(bool), typeof(DragDrop), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static bool GetIsDragSource(UIElement element) => (bool)element.GetValue(IsDragSourceProperty);
        public static void SetIsDragSource(UIElement element, bool value) => element.SetValue(IsDragSourceProperty, value);
        public static bool GetIsDropTarget(UIElement element) => (bool)element.GetValue(IsDropTargetProperty);
        public static void SetIsDropTarget(UIElement element, bool value) => element.SetValue(IsDropTargetProperty, value);

        // One drag at a time: the row pressed, where, and the list while its row is being dragged.
        static object? dragItem;
        static Point startPoint;
        static ItemsControl? dragSource;

        static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ItemsControl)d;
            list.PreviewMouseLeftButtonDown += Source_PreviewMouseLeftButtonDown;
            // A row pressed and released without a drag is forgotten, so a later press elsewhere
            // moved into the list does not drag it.
            list.PreviewMouseLeftButtonUp += (s, a) => dragItem = null;
            list.PreviewMouseMove += Source_PreviewMouseMove;
            list.QueryContinueDrag += Source_QueryContinueDrag;
        }

        static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var list = (ItemsControl)d;
            list.AllowDrop = true;
            // Added once the window is built, so after the list's own Drop handler from the XAML:
            // that one runs first, then this one moves the row and marks the drop handled, so it
            // does not bubble on to the window's file drop.
            list.Dispatcher.BeginInvoke(new Action(() => list.AddHandler(UIElement.DropEvent, new DragEventHandler(Target_Drop))));
        }

        static void Source_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var list = (ItemsControl)sender;
            dragItem = ItemUnder(list, e.OriginalSource);
            startPoint = e.GetPosition(list);
        }

        static void Source_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            var list = (ItemsControl)sender;
            if (dragItem == null || dragSource != null || e.LeftButton != MouseButtonState.Pressed) { return; }
            Vector moved = e.GetPosition(list) - startPoint;
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance) { return; }
            dragSource = list;
            try
            {
                // Move only: the window's file-drop DragOver takes such a drag as one from inside.
                System.Windows.DragDrop.DoDragDrop(list, dragItem, DragDropEffects.Move);
            }
            finally
            {
                dragSource = null;
                dragItem = null;
            }
        }

        /// <summary>
        /// Escape cancels; releasing the button drops only over the list itself, elsewhere (the
        /// video, the file list) the drag is cancelled, so no file drop there receives the row.
        /// </summary>
        static void Source_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
            var list = (ItemsControl)sender;
            e.Handled = true;
            if (e.EscapePressed) { e.Action = DragAction.Cancel; return; }
            if ((e.KeyStates & DragDropKeyStates.LeftMouseButton) != 0) { e.Action = DragAction.Continue; return; }
            System.Drawing.Point screen = System.Windows.Forms.Control.MousePosition;
            Point inList = list.PointFromScreen(new Point(screen.X, screen.Y));
            if (new Rect(list.RenderSize).Contains(inList)) { e.Action = DragAction.Drop; }
            else { e.Action = DragAction.Cancel; }
        }

        /// <summary>
        /// Moves the dragged row to the row it was dropped on (to the end below the last row), then
        /// lets the list's SelectionChanged see the dropped row.
        /// </summary>
        static void Target_Drop(object sender, DragEventArgs e)
        {
            var list = (ItemsControl)sender;
            // Files from outside go on to the list's and the window's own handlers.
            if (dragSource != list || dragItem == null) { return; }
            e.Handled = true;
            IList? items = list.ItemsSource as IList;
            if (items == null) { return; }
            int oldIndex = items.IndexOf(dragItem);
            int newIndex = items.Count - 1;
            object? target = ItemUnder(list, e.OriginalSource);
            if (target != null) { newIndex = items.IndexOf(target); }
            if (oldIndex < 0 || newIndex < 0 || oldIndex == newIndex) { return; }
            // ObservableCollection<T>.Move, whatever T is.
            items.GetType().GetMethod("Move", new[] { typeof(int), typeof(int) })!.Invoke(items, new object[] { oldIndex, newIndex });

            Selector? selector = list as Selector;
            if (selector == null) { return; }
            if (selector.SelectedItem == dragItem)
            {
                // The Move leaves the selection as it was, so the change is told for the moved row.
                selector.RaiseEvent(new SelectionChangedEventArgs(Selector.SelectionChangedEvent, new object[0], new[] { dragItem }));
            }
            else { selector.SelectedItem = dragItem; }
        }

        /// <summary>The list's item whose row holds the element, or null.</summary>
        static object? ItemUnder(ItemsControl list, object source)
        {
            DependencyObject? element = source as DependencyObject;
            if (element == null) { return null; }
            DependencyObject? container = ItemsControl.ContainerFromElement(list, element);
            if (container == null) { return null; }
            object item = list.ItemContainerGenerator.ItemFromContainer(container);
            if (item == DependencyProperty.UnsetValue) { return null; }
            return item;
        }
    }
}
