/*
 * Wraps a Dijkstra.NET graph to find shortest routes over a square cost matrix of point indices.
 * The constructor adds the nodes and then turns nonzero matrix entries into directed edges.
 * FindShortestPath runs the search and stores the route cost for GetDistance. Matrix index i is
 * passed to the graph as i + 1 and shifted back on return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Accord.Math;
using Dijkstra.NET.Graph;
using Dijkstra.NET.ShortestPath;
using Rhino.Geometry;


namespace Ordering
{
    internal class Dijkstra
    {
        int pointCount;
        int[,] distances;
        ShortestPathResult result;
        /// <summary>
        /// Costs at or above this value mark connections that ConnectNodes skips unless
        /// useIntersection is set.
        /// </summary>
        const int million = 1000000;

        int totalCost;
        public int GetDistance
        {
            get { return totalCost; }
            set { totalCost = value; }
        }

        public struct Node
        {
            private int point;
            private int index;

            public int Index { get; set; }
            public int Point { get; set; }
        }

        Graph<int, string> graph = new Graph<int, string>();

        public Dijkstra(int pointCount, int[,] distances, bool useIntersection = false)
        {
            this.pointCount = pointCount;
            this.distances = distances;

            SetNodes();
            ConnectNodes(useIntersection);

        }

        private void SetNodes()
        {
            graph.AddNode(0);
            for (int i = 1; i < pointCount + 1; i++)
            {
                graph.AddNode(i);
            }
        }

        /// <summary>
        /// Entry [i, j] becomes an edge from i + 1 to j + 1 weighted by its value, so a zero entry
        /// never makes an edge. Example: 1000005 is dropped by default but connected when
        /// useIntersection is true.
        /// </summary>
        private void ConnectNodes(bool useIntersection)
        {
            for (int i = 0; i < distances.Rows(); i++)
                for (int j = 0; j < distances.Columns(); j++)
                {
                    if (distances[i, j] != 0)
                    {
                        if (!useIntersection)
                        {
                            if (distances[i, j] < million)
                                graph.Connect((uint)(i + 1), (uint)(j + 1), distances[i, j], null);
                        }
                        else
                            graph.Connect((uint)(i + 1), (uint)(j + 1), distances[i, j], null);

                    }

                }
        }

        /// <summary>
        /// Returns matrix indices along the route and sets totalCost from the result's distance.
        /// Graph treats an empty list as no route and retries with useIntersection.
        /// </summary>
        public List<int> FindShortestPath(int from, int to, bool GetOrgIdx = false)
        {
            result = graph.Dijkstra((uint)(from + 1), (uint)(to + 1));
            IEnumerable<uint> dijkstraPath = result.GetPath();
            List<int> path = dijkstraPath.Select(i => (int)i - 1).ToList();
            totalCost = (int)result.Distance;

            return path;
        }


    }

}
