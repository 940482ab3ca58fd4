// Stand-in for Dijkstra.NET (a library no registry serves here): a directed graph with keys counted
// from 1 in order of adding, and its shortest paths by Dijkstra's algorithm.
using System.Collections.Generic;
using System.Linq;
using Dijkstra.NET.ShortestPath;

namespace Dijkstra.NET.Graph
{
    public class Graph<T, TEdgeCustom>
    {
        // edges[key - 1] holds the (target, cost) edges leaving key.
        readonly List<List<KeyValuePair<uint, int>>> edges = new List<List<KeyValuePair<uint, int>>>();

        public int NodesCount => edges.Count;

        public uint AddNode(T item)
        {
            edges.Add(new List<KeyValuePair<uint, int>>());
            return (uint)edges.Count;
        }

        public bool Connect(uint from, uint to, int cost, TEdgeCustom custom)
        {
            if (from < 1 || to < 1 || from > edges.Count || to > edges.Count) return false;
            edges[(int)from - 1].Add(new KeyValuePair<uint, int>(to, cost));
            return true;
        }

        /// <summary>
        /// The keys with an edge into key.
        /// </summary>
        public IEnumerable<uint> Parents(uint key) =>
            Enumerable.Range(1, edges.Count).Where(k => edges[k - 1].Any(e => e.Key == key)).Select(k => (uint)k);

        public ShortestPathResult Dijkstra(uint from, uint to)
        {
            int n = edges.Count;
            var distance = Enumerable.Repeat(int.MaxValue, n + 1).ToArray();
            var previous = new uint[n + 1];
            var done = new bool[n + 1];
            distance[from] = 0;
            while (true)
            {
                uint u = 0;
                for (uint k = 1; k <= n; k++)
                    if (!done[k] && distance[k] != int.MaxValue && (u == 0 || distance[k] < distance[u])) u = k;
                if (u == 0 || u == to) break;
                done[u] = true;
                foreach (var e in edges[(int)u - 1])
                    if (distance[u] + e.Value < distance[e.Key])
                    {
                        distance[e.Key] = distance[u] + e.Value;
                        previous[e.Key] = u;
                    }
            }
            var path = new List<uint>();
            if (distance[to] != int.MaxValue)
                for (uint k = to; k != 0; k = k == from ? 0 : previous[k]) path.Insert(0, k);
            return new ShortestPathResult(path, path.Count == 0 ? 0 : distance[to]);
        }
    }
}

namespace Dijkstra.NET.ShortestPath
{
    public class ShortestPathResult
    {
        readonly List<uint> path;

        internal ShortestPathResult(List<uint> path, int distance)
        {
            this.path = path;
            Distance = distance;
        }

        /// <summary>
        /// The keys from start to end; empty when the end can't be reached.
        /// </summary>
        public IEnumerable<uint> GetPath() => path;

        public int Distance { get; }
    }
}
