// Stand-in for RhinoCommon's solids (Rhino 3D, the CAD host). A Brep here is a plain record of what
// made it, its kind and its bounding box (a pipe also keeps its rail, radii and their rail parameters):
// no solid modelling.
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Geometry
{
    public enum PipeCapMode { None = 0, Flat = 1, Round = 2 }

    public class Brep
    {
        public Brep() : this("Empty", new BoundingBox(new[] { Point3d.Origin })) { }

        internal Brep(string kind, BoundingBox box) { Kind = kind; Box = box; }

        internal string Kind { get; }
        internal BoundingBox Box { get; private set; }
        public Curve Rail { get; private set; }
        public List<double> Radii { get; private set; }
        public List<double> RadiiParameters { get; private set; }

        /// <summary>
        /// One pipe along the rail; its box is the rail's, widened by the largest radius.
        /// </summary>
        public static Brep[] CreatePipe(Curve rail, double radius, bool localBlending, PipeCapMode cap, bool fitRail, double absoluteTolerance, double angleToleranceRadians) =>
            CreatePipe(rail, new[] { rail.Domain.Min }, new[] { radius }, localBlending, cap, fitRail, absoluteTolerance, angleToleranceRadians);

        /// <summary>
        /// Builds no surface: the blending, cap, rail fitting and tolerance arguments are ignored,
        /// unlike RhinoCommon.
        /// </summary>
        public static Brep[] CreatePipe(Curve rail, IEnumerable<double> railRadiiParameters, IEnumerable<double> radii, bool localBlending, PipeCapMode cap, bool fitRail, double absoluteTolerance, double angleToleranceRadians)
        {
            var r = radii.ToList();
            var pipe = new Brep("Pipe", rail.GetBoundingBox().Inflate(r.Max())) { Rail = rail, Radii = r, RadiiParameters = railRadiiParameters.ToList() };
            return new[] { pipe };
        }

        public static Brep MergeBreps(IEnumerable<Brep> brepsToMerge, double tolerance) => Join("Merged", brepsToMerge);

        /// <summary>
        /// Never fails here, whereas RhinoCommon's union returns null when it fails.
        /// </summary>
        public static Brep[] CreateBooleanUnion(IEnumerable<Brep> breps, double tolerance) => new[] { Join("Union", breps) };

        static Brep Join(string kind, IEnumerable<Brep> breps)
        {
            var list = breps.ToList();
            return list.Count == 1 ? list[0] : new Brep(kind + " of " + list.Count, BoundingBox.Union(list.Select(b => b.Box)));
        }

        /// <summary>
        /// Does nothing and reports success; RhinoCommon adds caps to planar holes.
        /// </summary>
        public bool CapPlanarHoles(double tolerance) => true;

        /// <summary>
        /// Moves only the box here; Rail keeps its points.
        /// </summary>
        public bool Translate(double x, double y, double z)
        {
            var move = new Vector3d(x, y, z);
            Box = new BoundingBox(new[] { Box.Min + move, Box.Max + move });
            return true;
        }

        public override string ToString() => Kind + " " + Box;
    }

    public struct Cylinder
    {
        readonly Circle circle;
        readonly double height;

        public Cylinder(Circle baseCircle, double height) { circle = baseCircle; this.height = height; }

        /// <summary>
        /// Both cap flags are ignored here.
        /// </summary>
        public Brep ToBrep(bool capBottom, bool capTop)
        {
            var c = circle.Center;
            var r = new Vector3d(circle.Radius, circle.Radius, 0);
            return new Brep("Cylinder", new BoundingBox(new[] { c + (-1) * r, c + r + height * Vector3d.ZAxis }));
        }
    }

    public struct Box
    {
        readonly Plane plane;
        readonly Interval x, y, z;

        public Box(Plane basePlane, Interval xSize, Interval ySize, Interval zSize) { plane = basePlane; x = xSize; y = ySize; z = zSize; }

        public Brep ToBrep()
        {
            var corners = new List<Point3d>();
            foreach (var a in new[] { x.T0, x.T1 })
                foreach (var b in new[] { y.T0, y.T1 })
                    foreach (var c in new[] { z.T0, z.T1 }) corners.Add(plane.PointAt(a, b, c));
            return new Brep("Box", new BoundingBox(corners));
        }
    }

    /// <summary>
    /// Apex at the plane's origin, base circle at height along the plane's normal.
    /// </summary>
    public struct Cone
    {
        readonly Plane plane;
        readonly double height, radius;

        public Cone(Plane plane, double height, double radius) { this.plane = plane; this.height = height; this.radius = radius; }

        public Brep ToBrep(bool capBottom)
        {
            var points = new List<Point3d> { plane.Origin };
            foreach (var a in new[] { -radius, radius })
                foreach (var b in new[] { -radius, radius }) points.Add(plane.PointAt(a, b, height));
            return new Brep("Cone", new BoundingBox(points));
        }
    }
}
