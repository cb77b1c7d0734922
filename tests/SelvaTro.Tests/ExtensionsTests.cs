/*
 * Checks the collection sort extensions: Sort orders by a key taken from each item and
 * SortForCommentBB by the items themselves. An empty flag sorts ascending and "yy" descending, and
 * the list must be reordered through Move notifications alone, with no item removed and added
 * again.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using SelvaTro;
using Xunit;

namespace SelvaTro.Tests;

public class ExtensionsTests
{
    /// <summary>
    /// Collects the Action of every CollectionChanged event the list raises from now on, so a test
    /// can check which kinds of change a sort made.
    /// </summary>
    static List<NotifyCollectionChangedAction> Watch<T>(ObservableCollection<T> list)
    {
        var seen = new List<NotifyCollectionChangedAction>();
        list.CollectionChanged += (_, e) => seen.Add(e.Action);
        return seen;
    }

    [Fact]
    public void Sort_orders_by_key_ascending_or_descending_for_yy_through_moves_only()
    {
        var list = new ObservableCollection<(string Name, double Time)>
            { ("c", 30), ("a", 10), ("d", 40), ("b", 20) };
        var seen = Watch(list);

        list.Sort(x => x.Time, "");
        Assert.Equal(new[] { "a", "b", "c", "d" }, list.Select(x => x.Name));

        list.Sort(x => x.Time, "yy");
        Assert.Equal(new[] { "d", "c", "b", "a" }, list.Select(x => x.Name));

        // NotEmpty keeps the All check below from passing on a sort that raised no events at all.
        Assert.NotEmpty(seen);
        Assert.All(seen, a => Assert.Equal(NotifyCollectionChangedAction.Move, a));
    }

    [Fact]
    public void SortForCommentBB_orders_the_items_themselves()
    {
        var list = new ObservableCollection<string> { "b", "c", "a" };
        var seen = Watch(list);

        list.SortForCommentBB("yy");
        Assert.Equal(new[] { "c", "b", "a" }, list);

        list.SortForCommentBB("");
        Assert.Equal(new[] { "a", "b", "c" }, list);
        Assert.All(seen, a => Assert.Equal(NotifyCollectionChangedAction.Move, a));
    }
}
