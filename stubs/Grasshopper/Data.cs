// Stand-in for Grasshopper's data trees (Grasshopper, the visual programming host inside Rhino 3D):
// items kept in branches, each branch named by a path such as {0}.
using System.Collections;
using System.Collections.Generic;
using Grasshopper.Kernel.Data;

namespace Grasshopper.Kernel.Data
{
    public class GH_Path
    {
        readonly int index;

        public GH_Path(int index) { this.index = index; }

        public override bool Equals(object obj) => obj is GH_Path p && p.index == index;
        public override int GetHashCode() => index;
        public override string ToString() => "{" + index + "}";
    }

    public interface IGH_DataTree
    {
        IList<GH_Path> Paths { get; }
        IList Branch(GH_Path path);
    }
}

namespace Grasshopper
{
    public class DataTree<T> : IGH_DataTree
    {
        readonly List<GH_Path> paths = new List<GH_Path>();
        readonly Dictionary<GH_Path, List<T>> branches = new Dictionary<GH_Path, List<T>>();

        public void Add(T data, GH_Path path)
        {
            if (!branches.ContainsKey(path))
            {
                paths.Add(path);
                branches[path] = new List<T>();
            }
            branches[path].Add(data);
        }

        public IList<GH_Path> Paths => paths;

        public IList Branch(GH_Path path) => branches[path];
    }
}
