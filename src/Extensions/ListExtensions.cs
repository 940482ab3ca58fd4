/*
 * Helpers for two-dimensional arrays, object copies, Grasshopper data trees and integer lists of
 * even/odd pairs.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Grasshopper;
using Grasshopper.Kernel.Data;

namespace Extensions
{
    public static class ListExtensions
    {
        public static void Mirror<T>(this T[,] array, int i, int j)
        {
            array[j, i] = array[i, j];
        }

        /// <summary>
        /// Copies the upper triangle onto the lower one. The array must be square, because j runs
        /// up to the column count and is then used as a row index.
        /// </summary>
        public static void Mirror<T>(this T[,] array)
        {
            for (int i = 0; i < Accord.Math.Matrix.Rows(array); i++)
                for (int j = i; j < Accord.Math.Matrix.Columns(array); j++)
                {
                    array[j, i] = array[i, j];
                }
        }

        /// <summary>
        /// Copies the object through a binary serialize and deserialize round trip, so T and
        /// everything it references must be serializable.
        /// </summary>
        public static T DeepClone<T>(this T obj)
        {
            using (var ms = new MemoryStream())
            {
                var formatter = new BinaryFormatter();
                formatter.Serialize(ms, obj);
                ms.Position = 0;

                return (T)formatter.Deserialize(ms);
            }
        }

        public static DataTree<T> ToTree<T> (this List <List<T>> list)
        {
            DataTree<T> DT = new DataTree<T>();
            for (int i = 0; i < list.Count; i++)
            {
                GH_Path path = new GH_Path(i);
                foreach (var item in list[i])
                {
                    DT.Add(item, path);
                }
            }
            return DT;
        }

        /// <summary>
        /// Removes the value i, one occurrence, only when its even/odd partner is also in
        /// extractIdxs. For example, [0,1,2,3] with [0,1,2] becomes [2,3].
        /// </summary>
        public static void RemoveAt(this List<int> lst, IEnumerable<int> extractIdxs)
        {
            // Curve
            foreach (var i in extractIdxs)
            {
                // Left
                if (i % 2 == 0 && !extractIdxs.Contains(i + 1)) continue;

                // Right
                else if (i % 2 == 1 && !extractIdxs.Contains(i - 1)) continue;

                lst.Remove(i);
            }
        }
    }
}
