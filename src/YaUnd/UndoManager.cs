using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using YaUnd.EventArgs;

namespace YaUnd
{
    /// <summary>
    /// One undo and one redo stack for all lists. Each record carries the name of its list, so the
    /// history of one list can be cleared alone. Changes made while Undo or Redo replays a record
    /// are not recorded.
    /// </summary>
    public static class UndoManager
    {
        /// <summary>
        /// A collection change (Target is the IList) or, when PropertyName is set, a property set
        /// on Target.
        /// </summary>
        sealed class Change
        {
            public string WhichList = "";
            public int IncV;
            public object Target = new();
            public NotifyCollectionChangedAction Action;
            public object?[] OldItems = [];
            public object?[] NewItems = [];
            public int OldIndex;
            public int NewIndex;
            public string PropertyName = "";
            public object? Before;
            public object? After;
        }

        static readonly List<Change> UndoStack = new();
        static readonly List<Change> RedoStack = new();

        public static bool IsPerformingUndoOrRedo { get; private set; }

        public static event EventHandler<StackChangeEventArgs>? StackChanged;

        /// <summary>
        /// Records an Add, Remove or Move of the IList sender. Returns "True\tundo\tredo"
        /// (stack sizes) when recorded, "False\tundo\tredo" while Undo or Redo is replaying, and
        /// "False" when there is nothing to record.
        /// </summary>
        public static string PushFromEvent(object? sender, NotifyCollectionChangedEventArgs e, string whichList, int incV)
        {
            if (sender is not IList || e.Action == NotifyCollectionChangedAction.Reset) { return "False"; }
            return Push(new Change
            {
                WhichList = whichList,
                IncV = incV,
                Target = sender,
                Action = e.Action,
                OldItems = e.OldItems?.Cast<object?>().ToArray() ?? [],
                NewItems = e.NewItems?.Cast<object?>().ToArray() ?? [],
                OldIndex = e.OldStartingIndex,
                NewIndex = e.NewStartingIndex,
            });
        }

        /// <summary>
        /// Records that sender's property propertyName changed from before to after; the result is
        /// as for a collection change.
        /// </summary>
        public static string PushFromEvent(object sender, string propertyName, object? before, object? after, string whichList, int incV)
        {
            return Push(new Change { WhichList = whichList, IncV = incV, Target = sender, PropertyName = propertyName, Before = before, After = after });
        }

        /// <summary>
        /// Reverts the last recorded change and moves it to the redo stack. Returns
        /// "whichList\tincV" of that change, or "" when there is none.
        /// </summary>
        public static string Undo() => Replay(UndoStack, RedoStack, true);

        /// <summary>
        /// Applies the last undone change again and moves it back to the undo stack. Returns as
        /// Undo does.
        /// </summary>
        public static string Redo() => Replay(RedoStack, UndoStack, false);

        public static void StackClearO()
        {
            UndoStack.Clear();
            RedoStack.Clear();
            OnStackChanged();
        }

        public static void StackClearThisList(string whichList)
        {
            UndoStack.RemoveAll(c => c.WhichList == whichList);
            RedoStack.RemoveAll(c => c.WhichList == whichList);
            OnStackChanged();
        }

        static string Push(Change change)
        {
            if (IsPerformingUndoOrRedo) { return $"False\t{UndoStack.Count}\t{RedoStack.Count}"; }
            UndoStack.Add(change);
            // A new change drops the pending redo records of its own list only.
            RedoStack.RemoveAll(c => c.WhichList == change.WhichList);
            OnStackChanged();
            return $"True\t{UndoStack.Count}\t{RedoStack.Count}";
        }

        static string Replay(List<Change> from, List<Change> to, bool undo)
        {
            if (from.Count == 0) { return ""; }
            Change change = from[^1];
            IsPerformingUndoOrRedo = true;
            try
            {
                Apply(change, undo);
            }
            finally
            {
                IsPerformingUndoOrRedo = false;
            }
            // Taken off only once applied: when Apply throws, the record stays on its stack, as
            // UndoRedoVoid keeps its log line.
            from.RemoveAt(from.Count - 1);
            to.Add(change);
            OnStackChanged();
            return $"{change.WhichList}\t{change.IncV}";
        }

        static void Apply(Change change, bool undo)
        {
            if (change.PropertyName != "")
            {
                change.Target.GetType().GetProperty(change.PropertyName)!.SetValue(change.Target, undo ? change.Before : change.After);
                return;
            }

            var list = (IList)change.Target;
            switch (change.Action)
            {
                case NotifyCollectionChangedAction.Add when undo:
                case NotifyCollectionChangedAction.Remove when !undo:
                    int index = undo ? change.NewIndex : change.OldIndex;
                    int count = undo ? change.NewItems.Length : change.OldItems.Length;
                    for (int i = 0; i < count; i++) { list.RemoveAt(index); }
                    break;
                case NotifyCollectionChangedAction.Add:
                case NotifyCollectionChangedAction.Remove:
                    object?[] items = undo ? change.OldItems : change.NewItems;
                    int at = undo ? change.OldIndex : change.NewIndex;
                    for (int i = 0; i < items.Length; i++) { list.Insert(at + i, items[i]); }
                    break;
                case NotifyCollectionChangedAction.Move:
                    int fromIndex = undo ? change.NewIndex : change.OldIndex;
                    int toIndex = undo ? change.OldIndex : change.NewIndex;
                    // ObservableCollection's Move raises one Move.
                    list.GetType().GetMethod("Move", [typeof(int), typeof(int)])!.Invoke(list, [fromIndex, toIndex]);
                    break;
            }
        }

        static void OnStackChanged()
        {
            StackChanged?.Invoke(null, new StackChangeEventArgs(UndoStack.Count, RedoStack.Count));
        }
    }
}
