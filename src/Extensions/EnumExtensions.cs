/*
 * Extension helpers for sequences and integer lists. AddCurveEnds treats each even value 2k and
 * odd value 2k+1 as partners.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

namespace Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// Copies the sequence into a list and returns the item before the last. With fewer than
        /// two items the index is negative and the list indexer throws.
        /// </summary>
        public static T SecondLast<T>(this IEnumerable<T> list)
        {
            var L = list.ToList();
            return L[L.Count - 2];
        }

        public static void AddToFront<T>(this List<T> list, T item)
        {
            list.Insert(0, item);
        }
        /// <summary>
        /// With First true, [2,5] gets 3 in front as the partner of 2 and 4 at the end as the
        /// partner of 5, giving [3,2,5,4]. With First false the first entry is dropped instead, so
        /// [2,5] becomes [5,4].
        /// </summary>
        public static void AddCurveEnds (this List<int> order, bool First)
        {
            if (order.Count < 1) return;

            if (First)
            {
                // Left
                if (order.First() % 2 == 0 && !order.Contains(order.First() + 1)) order.AddToFront(order.First() + 1);

                // Right
                else if (order.First() % 2 == 1 && !order.Contains(order.First() - 1)) order.AddToFront(order.First() - 1);
            }
            else
            {
                order.RemoveAt(0);
                if (order.Count < 1) return;
            }

            // End

            // Left
            if (order.Last() % 2 == 0 && !order.Contains(order.Last() + 1)) order.Add(order.Last() + 1);

            // Right
            else if (order.Last() % 2 == 1 && !order.Contains(order.Last() - 1)) order.Add(order.Last() - 1);
        }
    }
}
