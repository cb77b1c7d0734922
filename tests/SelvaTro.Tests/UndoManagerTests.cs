/*
 * Tests the static YaUnd UndoManager as the app drives it: list changes are recorded from
 * CollectionChanged events and property changes from setters through PushFromEvent, each tagged
 * with a list name and an index, and Undo and Redo replay them. The manager's stacks and its
 * StackChanged event are static and shared, so every test first calls StackClearO, and the tests
 * that hook StackChanged unhook it in finally. StackChanged reports both stack sizes after each
 * change, which shows what is kept, dropped or cleared.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xunit;
using YaUnd;
using YaUnd.EventArgs;

namespace SelvaTro.Tests;

public class UndoManagerTests
{
    /// <summary>
    /// A row whose setter reports its change the way ProjectSettings does through
    /// MainWindow.PropertyChangedVoid.
    /// </summary>
    sealed class Segment
    {
        string comment = "";
        public int SegIndexIncP { get; init; }
        public string Comment
        {
            get => comment;
            set
            {
                string before = comment;
                comment = value;
                // Passes the old and new text so that Undo can set the old one back; "Segment" and
                // SegIndexIncP are what Undo returns for this change.
                UndoManager.PushFromEvent(this, nameof(Comment), before, value, "Segment", SegIndexIncP);
            }
        }
    }

    [Fact]
    public void Undo_and_Redo_replay_recorded_changes_in_order()
    {
        UndoManager.StackClearO();
        var sizes = new List<(int Undo, int Redo)>();
        EventHandler<StackChangeEventArgs> onStack = (_, e) => sizes.Add((e.UndoStackSize, e.RedoStackSize));
        UndoManager.StackChanged += onStack;
        var results = new List<string[]>();
        var list = new ObservableCollection<Segment>();
        // As MainWindowVM.UndoCollectionVoid does for the segment list.
        list.CollectionChanged += (sender, e) => results.Add(UndoManager.PushFromEvent(sender, e, "Segment", 0).Split('\t'));
        try
        {
            var a = new Segment { SegIndexIncP = 1 };
            var b = new Segment { SegIndexIncP = 2 };
            var c = new Segment { SegIndexIncP = 3 };
            list.Add(a);
            list.Add(b);
            list.Add(c);
            list.Remove(b);
            list.Move(1, 0);
            a.Comment = "first";
            Assert.Equal(new[] { c, a }, list);
            Assert.All(results, r => Assert.Equal("True", r[0]));
            // Six records: three adds, one remove, one move and one comment change, and nothing
            // yet to redo.
            Assert.Equal((6, 0), sizes[^1]);

            // Undo returns the list name and index of the change it undid, joined by a tab; here
            // that is the comment change on segment 1.
            Assert.Equal("Segment\t1", UndoManager.Undo());
            Assert.Equal("", a.Comment);
            UndoManager.Undo();
            Assert.Equal(new[] { a, c }, list);
            // Undoing the remove puts b back at index 1, between a and c.
            UndoManager.Undo();
            Assert.Equal(new[] { a, b, c }, list);
            // The replayed changes raise events but are not recorded again.
            Assert.Equal("False", results[^1][0]);
            // Three records have moved from the undo stack to the redo stack.
            Assert.Equal((3, 3), sizes[^1]);

            UndoManager.Redo();
            Assert.Equal(new[] { a, c }, list);
            UndoManager.Redo();
            Assert.Equal(new[] { c, a }, list);
            UndoManager.Redo();
            Assert.Equal("first", a.Comment);
            Assert.Equal((6, 0), sizes[^1]);
            // An empty redo stack makes Redo return an empty string.
            Assert.Equal("", UndoManager.Redo());
        }
        finally
        {
            UndoManager.StackChanged -= onStack;
        }
    }

    [Fact]
    public void A_failed_undo_keeps_its_record()
    {
        UndoManager.StackClearO();
        var files = new ObservableCollection<string>();
        string notToAdd = "";
        // As MainWindowVM.UndoCollectionVoid, which records nothing while UndoNotToAdd is "yy".
        files.CollectionChanged += (s, e) => { if (notToAdd != "yy") { UndoManager.PushFromEvent(s, e, "File_list", 0); } };
        files.Add("a.mp4");
        files.Add("b.mp4");
        // A missing file dropped from the list without a record leaves the Add of b stale.
        notToAdd = "yy";
        files.RemoveAt(1);
        // The top record is the Add of b at index 1, and that index is gone from the one-item
        // list, so the undo throws.
        Assert.ThrowsAny<ArgumentException>(() => UndoManager.Undo());

        // This Add is still not recorded, because notToAdd is "yy" until the next line.
        files.Add("b.mp4");
        notToAdd = "";
        // The next undo replays the same record, not the one below it.
        UndoManager.Undo();
        // The replayed Add record removes b again, which leaves only a.
        Assert.Equal(new[] { "a.mp4" }, files);
    }

    [Fact]
    public void A_new_change_and_clearing_a_list_touch_only_that_list()
    {
        UndoManager.StackClearO();
        var files = new ObservableCollection<string>();
        var segments = new ObservableCollection<string>();
        files.CollectionChanged += (s, e) => UndoManager.PushFromEvent(s, e, "File_list", 0);
        segments.CollectionChanged += (s, e) => UndoManager.PushFromEvent(s, e, "Segment", 0);
        // The value -1 marks that no StackChanged event has arrived yet.
        int undoSize = -1, redoSize = -1;
        EventHandler<StackChangeEventArgs> onStack = (_, e) => (undoSize, redoSize) = (e.UndoStackSize, e.RedoStackSize);
        UndoManager.StackChanged += onStack;
        try
        {
            files.Add("a.mp4");
            segments.Add("seg1");
            segments.Add("seg2");
            UndoManager.Undo();
            Assert.Equal(new[] { "seg1" }, segments);
            files.Add("b.mp4");
            // The segment's redo record survives a file-list change.
            Assert.Equal((3, 1), (undoSize, redoSize));

            UndoManager.StackClearThisList("File_list");
            // The segment's undo and redo records survive the clear.
            Assert.Equal((1, 1), (undoSize, redoSize));
            UndoManager.Redo();
            Assert.Equal(new[] { "seg1", "seg2" }, segments);
            UndoManager.Undo();
            UndoManager.Undo();
            // The first undo removes the redone seg2 and the second removes seg1.
            Assert.Empty(segments);
        }
        finally
        {
            UndoManager.StackChanged -= onStack;
        }
    }
}
