/*
 * Adds list helpers: two in-place Fisher–Yates shuffles that differ only in their random source, a
 * swap, and four ObservableCollection sorts that reorder items with Move calls instead of
 * replacing the collection. The sorts take a flag string where "yy" means descending and any other
 * value means ascending, and OrderBy keeps equal keys in their existing order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

namespace SelvaTro
{
    static class Extensions
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static void ShuffleThreadSafe<T>(this IList<T> list)
        {
            // Throws for a null list before Count is read; empty and one-element lists skip the
            // loop and make no swaps.
            ArgumentNullException.ThrowIfNull(list, nameof(list));

            int n = list.Count;
            while (n > 1)
            {
                // Next(n--) draws from 0..n-1 using the old n and then decrements, so k lies in
                // 0..n for the new n; with 3 items the first pass swaps index 2 with a k in 0..2,
                // the second swaps index 1 with a k in 0..1.
                int k = Random.Shared.Next(n--);
                (list[n], list[k]) = (list[k], list[n]);
            }
        }

        public static void ShuffleTwoRequirements<T>(this IList<T> list)
        {
            for (int n = list.Count - 1; n > 0; n--)
            {
                // GetInt32 takes an exclusive upper bound, so n + 1 gives k in 0..n, the same
                // range as the shuffle above but drawn from the cryptographic generator.
                int k = RandomNumberGenerator.GetInt32(n + 1);
                list.Swap(n, k);
            }
        }

        public static void Swap<T>(this IList<T> list, int indexA, int indexB)
        {
            T tmp = list[indexA];
            list[indexA] = list[indexB];
            list[indexB] = tmp;
        }

        public static void Sort<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector, string ss)
        {
            List<TSource> sortedList;

            if (ss == "yy") // desc
                sortedList = [.. collection.OrderByDescending(keySelector)];
            else
                sortedList = [.. collection.OrderBy(keySelector)];

            for (int i = 0; i < sortedList.Count; i++)
            {
                // Each Move puts the i-th sorted item at index i, leaving every index below i
                // final; ascending [c,a,b] moves a from 1 to 0 giving [a,c,b], then b from 2 to 1
                // giving [a,b,c], and the last step moves c onto itself.
                collection.Move(collection.IndexOf(sortedList[i]), i);
            }
        }

        public static void SortByCutTo<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector, string ss)
        {
            List<TSource> sortedList;

            if (ss == "yy") // desc
                sortedList = [.. collection.OrderByDescending(keySelector)];
            else
                sortedList = [.. collection.OrderBy(keySelector)];

            for (int i = 0; i < sortedList.Count; i++)
            {
                collection.Move(collection.IndexOf(sortedList[i]), i);
            }
        }

        public static void SortByCheckBoxCommand<TSource, TKey>(this ObservableCollection<TSource> collection, Func<TSource, TKey> keySelector, string ss)
        {
            List<TSource> sortedList;

            if (ss == "yy") // desc
                sortedList = [.. collection.OrderByDescending(keySelector)];
            else
                sortedList = [.. collection.OrderBy(keySelector)];

            for (int i = 0; i < sortedList.Count; i++)
            {
                collection.Move(collection.IndexOf(sortedList[i]), i);
            }
        }

        /// <summary>
        /// Orders by the items themselves through IComparable instead of a key selector.
        /// </summary>
        public static void SortForCommentBB<T>(this ObservableCollection<T> collection, string ss) where T : IComparable
        {
            List<T> sortedList;

            if (ss == "yy")
                sortedList = [.. collection.OrderByDescending(x => x)];
            else
                sortedList = [.. collection.OrderBy(x => x)];

            for (int i = 0; i < sortedList.Count; i++)
            {
                collection.Move(collection.IndexOf(sortedList[i]), i);
            }
        }
    }
}
