/*
 * Reads points from a CSV file into cubic curves, samples each curve at tube-radius spacing, and
 * builds a matrix of which sample points lie inside a 60° half-angle cone opening upward from each
 * other point. From that matrix it picks the points not blocked under the rules in FindRootPts,
 * links consecutive picked points of one curve through a shortest-path graph, and keeps only runs
 * that span a whole curve as paths. SolveInstance drives the steps in a fixed order, each reading
 * the static lists the previous one filled, then shows the paths as pipes and writes them to CSV
 * and log files. All state lives in static fields, so every instance of the component shares it,
 * and Init must run first to clear lists a previous solve left behind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Rhino.Geometry;
using System.IO;
using System.Globalization;
using Extensions;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;

namespace Grasshopper2
{
    public class _3AxisAM : GH_Component
    {
        /// <summary>
        /// Curves kept by ReadCurves; SetSegments removes any it cannot divide, so afterwards a
        /// curve's index here matches the ids stored in m_PtCrvIDs.
        /// </summary>
        static List<Curve> m_Curves;
        /// <summary>
        /// Set by ReadCurves to 0.4 for every model, and used as the sample spacing, the lift of
        /// each cone origin, the floor for Z, the pipe radius and the last exported column.
        /// </summary>
        static double m_TubeRadius;

        /// <summary>
        /// N×N matrix over sample points: [i][j] is true when point j lies within the cone of
        /// half-angle m_HalfApexAngle opening upward from point i raised by m_TubeRadius.
        /// </summary>
        static List<List<bool>> m_Accessibility;
        /// <summary>
        /// Capped cone Brep built by ComputeBC.
        /// </summary>
        static Brep m_BC;
        /// <summary>
        /// Half-angle in degrees, set to 60 by Init and converted with ToRad where used.
        /// </summary>
        static double m_HalfApexAngle;
        /// <summary>
        /// Sample points of all curves, stored curve after curve, so one curve's points form one
        /// consecutive block in curve order.
        /// </summary>
        static List<Point3d> m_CrvPts;
        /// <summary>
        /// For each sample point, the index of its curve in m_Curves.
        /// </summary>
        static List<int> m_PtCrvIDs;

        /// <summary>
        /// Per sample point, true when FindRootPts leaves it unblocked.
        /// </summary>
        static List<bool> m_blRootPts;
        /// <summary>
        /// Per sample point, set once a path containing it has been selected.
        /// </summary>
        static List<bool> m_blPrinted;
        /// <summary>
        /// Selected paths as point lists in the order they are found; VisualizeTubes and
        /// ExportToolPaths both read it.
        /// </summary>
        static List<List<Point3d>> m_Ppaths;
        static List<Brep> m_Tubes;
        /// <summary>
        /// Chooses which CSV file ReadCurves opens.
        /// </summary>
        static int m_ModelNumber;
        /// <summary>
        /// Number of sample points of each curve, indexed like m_Curves; FindPaths compares path
        /// sizes against it to keep only whole-curve paths.
        /// </summary>
        static List<int> m_CrvLens;
        static double m_MinDist;

        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public _3AxisAM()
          : base("3AxisAM", "3AxisAM", "3AxisAM", "Category", "3AxisAM")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
                 // The one integer input is read into m_ModelNumber in SolveInstance.
                 pManager.AddIntegerParameter("Model", "Model", "Model", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "Curves", "Curves", GH_ParamAccess.list);
            pManager.AddPointParameter("Pts", "Pts", "Pts", GH_ParamAccess.list);
            pManager.AddBrepParameter("Tubes", "Tubes", "Tubes", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref m_ModelNumber);

            m_ModelNumber = 2;
            // The order matters: ReadCurves needs the empty lists from Init, SetSegments needs
            // m_Curves, ComputeAccessibilityGraph and FindPpaths need the sample points, and
            // VisualizeTubes and ExportToolPaths need the m_Ppaths that FindPpaths fills.
            Init();
            ReadCurves();
            // This fills m_Tubes around the raw curves; VisualizeTubes below replaces the list, so
            // the Tubes output holds pipes around the selected paths.
            VisualizeTubes2();
            SetSegments();
            ComputeBC();
            ComputeAccessibilityGraph();
            FindPpaths();
            VisualizeTubes();
            ExportToolPaths();

            m_CrvPts = null;
            DA.SetDataList(0, m_Curves);
            DA.SetDataList(1, m_CrvPts);
            DA.SetDataList(2, m_Tubes);
        }

        /// <summary>
        /// Builds a round-capped pipe of constant radius around each curve, passing ten rail
        /// parameters i/9 (0, 0.111, … 1) that all get m_TubeRadius; every Brep CreatePipe returns
        /// is kept.
        /// </summary>
        private static void VisualizeTubes2()
        {
            m_Tubes = new List<Brep>();
            for (int j = 0; j < m_Curves.Count; j++)
            {
                var crv = m_Curves[j];
                var ts = new List<double>();
                var radii = new List<double>();
                for(int i = 0; i<10; i++)
                {
                    ts.Add(i/9.0);
                    radii.Add(m_TubeRadius);
                }
                var tubes = Brep.CreatePipe(crv, ts, radii, false, PipeCapMode.Round, false, 0.01, 0.01);
                for (int i = 0; i < tubes.Length; i++)
                    m_Tubes.Add(tubes[i]);
            }
            
        }

        /// <summary>
        /// Picks the file and tube radius by m_ModelNumber (1, 2, or any other value), then turns
        /// each block of points closed by an "End" line into a cubic interpolated curve appended to
        /// m_Curves.
        /// </summary>
        public static void ReadCurves()
        {
            string csvPath;
            if (m_ModelNumber == 1)
            {
                csvPath = "D://Models//3Axis//Fandisk1Ppaths.csv";
                m_TubeRadius = 0.4;
            }
            else if(m_ModelNumber == 2)
            {
                csvPath = "D://Models//3Axis//Column2Ppaths.csv";
                m_TubeRadius = 0.4;
            }
            else
            {
                csvPath = "D://Models//3Axis//egrifandisk.csv";
                m_TubeRadius = 0.4;
            }

            // The file holds lines of "x,y,z". A line whose first field is "End" closes the
            // current curve, and blank lines are skipped. Lines end in "\n" or "\r\n".
            string text = File.ReadAllText(csvPath);
            string[] lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);

            List<Point3d> tPs = new List<Point3d>();


            for(int i = 0; i<lines.Length; i++)
            {
                string[] sp = lines[i].Split(new string[] { "," }, StringSplitOptions.None);

                // An empty first field, as on a blank line or one starting with a comma, is
                // skipped without closing the current block.
                if (sp[0].CompareTo("") == 0)
                    continue;

                if(sp[0].CompareTo("End") == 0)
                {
                    // A block with 0 or 1 point makes no curve and is discarded.
                    if (tPs.Count < 2)
                    {
                        tPs = new List<Point3d>();
                        continue;
                    }

                    // Blocks of 2 or 3 points get a midpoint after the first point and another
                    // before the last so a cubic can be interpolated: [a,b] becomes [a, mid(a,b),
                    // mid(mid(a,b),b), b] and [a,b,c] becomes [a, mid(a,b), b, mid(b,c), c].
                    if(tPs.Count < 4)
                    {
                        tPs.Insert(1, 0.5 * (tPs[0] + tPs[1]));
                        tPs.Insert(tPs.Count - 1, 0.5 * (tPs[tPs.Count - 2] + tPs[tPs.Count - 1]));
                    }

                    var curve = Curve.CreateInterpolatedCurve(tPs, 3);

                    // Curves shorter than one tube radius (0.4) are dropped, but the block still
                    // ends here.
                    if (curve.GetLength() >= m_TubeRadius)
                        m_Curves.Add(curve);

                    // Reading stops once 40 curves are kept; points after the last "End" line
                    // never form a curve in any case.
                    if (m_Curves.Count == 40)
                        return;

                    tPs = new List<Point3d>();
                    continue;
                }


                // Fields are parsed with the invariant culture, so a period is the decimal
                // separator whatever the system locale; a Z below the tube radius is raised to it,
                // e.g. (1, 2, 0.1) becomes (1, 2, 0.4).
                Point3d p = new Point3d(Convert.ToDouble(sp[0], CultureInfo.InvariantCulture), Convert.ToDouble(sp[1], CultureInfo.InvariantCulture), Convert.ToDouble(sp[2], CultureInfo.InvariantCulture));
                if (p.Z < m_TubeRadius)
                    p.Z = m_TubeRadius;
                tPs.Add(p);
            }
        }

        /// <summary>
        /// Rebuilds m_Tubes from m_Ppaths: each path's points are interpolated into a cubic curve
        /// and piped with radius m_TubeRadius at parameters i/(n-1), so a 5-point path uses 0,
        /// 0.25, 0.5, 0.75 and 1.
        /// </summary>
        private static void VisualizeTubes()
        {
            m_Tubes = new List<Brep>();
            for (int j = 0; j < m_Ppaths.Count; j++)
            {
                var crv = Curve.CreateInterpolatedCurve(m_Ppaths[j], 3);
                var ts = new List<double>();
                var radii = new List<double>();
                for (int i = 0; i < m_Ppaths[j].Count; i++)
                {
                    ts.Add((double)i / (m_Ppaths[j].Count - 1));
                    radii.Add(m_TubeRadius);
                }
                var tubes = Brep.CreatePipe(crv, ts, radii, false, PipeCapMode.Round, false, 0.01, 0.01);
                for (int i = 0; i < tubes.Length; i++)
                    m_Tubes.Add(tubes[i]);
            }
            
        }


        /// <summary>
        /// Writes m_Ppaths to a CSV file, one point per line as x,y,z,0,0,radius with each number
        /// formatted by the ToS extension with argument 3, and a "PpathEnd" line after each path.
        /// </summary>
        private static void ExportToolPaths()
        {
            string filepath = "D://Models//3Axis//OrderedPpaths.csv";
            // File.Delete does not fail when the file is absent, and removing it first stops the
            // appends below from extending a previous run's output.
            File.Delete(filepath);
            string line;
            for (int i = 0; i < m_Ppaths.Count; i++)
            {
                for (int j = 0; j < m_Ppaths[i].Count; j++)
                {
                    line = m_Ppaths[i][j].X.ToS(3) + "," + 
                            m_Ppaths[i][j].Y.ToS(3) + "," + 
                            m_Ppaths[i][j].Z.ToS(3) + ",0,0," + 
                            m_TubeRadius.ToS(3) + "\n";

                    // Each call opens the file and appends one line, so the file grows in path
                    // order, point by point.
                    File.AppendAllText(filepath, line);
                }
                File.AppendAllText(filepath, "PpathEnd\n");
            }
        }

        private static void FilterToolPaths(ref List<Point3d> Pts)
        {
            double dist1, dist2;

            for(int i = 1; i<Pts.Count - 1; i++)
            {
                dist1 = Pts[i - 1].DistanceTo(Pts[i]);
                dist2 = Pts[i - 1].DistanceTo(Pts[i + 1]);

                if (dist2 < dist1)
                    Pts.RemoveAt(i + 1);
            }
        }

        /// <summary>
        /// Marks every sample point unprinted, then finds root points, turns them into whole-curve
        /// paths and marks their points printed, logging counts to Log.txt. The method returns when
        /// acc reaches 1, so only one pass runs and m_Ppaths holds the paths of that pass.
        /// </summary>
        private static void FindPpaths()
        {
            m_blPrinted = new List<bool>();
            m_Ppaths = new List<List<Point3d>>();

            for (int i = 0; i < m_CrvPts.Count; i++)
                m_blPrinted.Add(false);

            int count = 0;
            List<List<int>> tPs;
            string filepath = "D://Models//3Axis//Log.txt";
            int acc = 0;
            File.Delete(filepath);
            File.AppendAllText(filepath, m_Curves.Count.ToString() + " curves\n");
            // AllPrinted gives true for an empty point list, so with no curves the loop body never
            // runs.
            while (!AllPrinted())
            {
                FindRootPts();
                tPs = DetectPpaths();
                UpdatePrintedPaths(tPs);
                count += tPs.Count;
                File.AppendAllText(filepath, "PathCount = " + count.ToString() + "\n");

                for (int i = 0; i < tPs.Count; i++)
                {
                    int crvID = m_PtCrvIDs[tPs[i][0]];
                    // PrintRatio divides the path's point count by its curve's sample count, which
                    // FindPaths has already made equal, so it logs 1; Len is the straight distance
                    // between the path's first and last point, not its length along the curve.
                    double d1 = (double)tPs[i].Count / m_CrvLens[crvID];
                    double d2 = m_CrvPts[tPs[i][0]].DistanceTo(m_CrvPts[tPs[i][tPs[i].Count - 1]]);
                    File.AppendAllText(filepath, "Len = " + d2.ToString() + ", PrintRatio = " + d1.ToString() + "\n");
                }

                acc++;
                if (acc == 1)
                    return;
            }
        }

        /// <summary>
        /// Marks every point index of every path as printed, so a later FindRootPts call treats
        /// those points as done.
        /// </summary>
        private static void UpdatePrintedPaths(List<List<int>> Ppaths)
        {
            for (int i = 0; i < Ppaths.Count; i++)
            {
                for (int j = 0; j < Ppaths[i].Count; j++)
                {
                    m_blPrinted[Ppaths[i][j]] = true;
                }
            }
        }


        private static void UpdatePrintedPts(List<int> Ppath)
        {
            for (int i = 0; i < Ppath.Count; i++)
                m_blPrinted[Ppath[i]] = true;
        }

        /// <summary>
        /// Returns true only when every flag in m_blPrinted is set; an empty list gives true.
        /// </summary>
        private static bool AllPrinted()
        {
            for(int i = 0; i<m_blPrinted.Count; i++)
            {
                if (!m_blPrinted[i])
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Recomputes m_blRootPts from m_Accessibility and m_blPrinted. A point stays a root only
        /// if it is unprinted, lies in the cone of no unprinted point, has no printed point in its
        /// own cone, and has no point of its own curve in its own cone. Printed rows are skipped,
        /// so printed points never block others through the first rule.
        /// </summary>
        private static void FindRootPts()
        {
            m_blRootPts = new List<bool>();
            for (int i = 0; i < m_CrvPts.Count; i++)
                m_blRootPts.Add(true);
            for(int i = 0; i<m_Accessibility.Count; i++)
            {
                if (m_blPrinted[i])
                {
                    m_blRootPts[i] = false;
                    continue;
                }

                for(int j = 0; j<m_Accessibility[i].Count; j++)
                {
                    // j lies in the cone above unprinted point i, so j cannot be a root; e.g. with
                    // radius 0.4, a point 1 across and 1 up from i gives direction (1, 0, 0.6),
                    // about 59° from Z, which is within 60°.
                    if (m_Accessibility[i][j])
                        m_blRootPts[j] = false;

                    if (m_blPrinted[j] && m_Accessibility[i][j])
                        m_blRootPts[i] = false;

                    if (m_PtCrvIDs[i] == m_PtCrvIDs[j] && m_Accessibility[i][j])
                        m_blRootPts[i] = false;
                }
            }
        }

        private static List<int> DetectPpath(out double L)
        {
            var graph = new Dijkstra.NET.Graph.Graph<int, string>();

            for (int i = 0; i < m_blRootPts.Count; i++)
                graph.AddNode(i + 1);

            for (int i = 0; i < m_blRootPts.Count; i++)
            {
                if (!m_blRootPts[i])
                    continue;

                if (i > 0)
                {
                    if (m_PtCrvIDs[i] == m_PtCrvIDs[i - 1])
                    {
                        if (!m_blRootPts[i - 1])
                            continue;

                        graph.Connect((uint)(i + 1), (uint)i, 1, "");
                    }
                }
            }

            List<Tuple<int, int>> SourceTargets = FindSourceTargets(ref graph);

            var Paths = FindPaths(graph, SourceTargets);

            var MPaths = SelectBestPath(Paths, out L);

            return MPaths;
        }


        /// <summary>
        /// Builds a graph whose node k stands for point k-1, with a cost-1 edge from point i to
        /// point i-1 when both are roots on the same curve, so each run of consecutive root points
        /// becomes a backward-linked chain. FindSourceTargets and FindPaths turn each chain into a
        /// list of point indices, keeping whole-curve runs only, and OrderPaths2 appends their
        /// points to m_Ppaths.
        /// </summary>
        private static List<List<int>> DetectPpaths()
        {
            var graph = new Dijkstra.NET.Graph.Graph<int, string>();

            // Later Connect calls and lookups take node number = point index + 1, so these nodes
            // must be added in point order before any source or target node.
            for (int i = 0; i < m_blRootPts.Count; i++)
                graph.AddNode(i + 1);

            for (int i = 0; i < m_blRootPts.Count; i++)
            {
                if (!m_blRootPts[i])
                    continue;

                if(i>0)
                {
                    // Points i-1 and i are neighbouring samples of one curve only when their curve
                    // ids match, because SetSegments stores each curve's points as one block; a
                    // curve's first point gets no edge to the previous curve's last point.
                    if (m_PtCrvIDs[i] == m_PtCrvIDs[i - 1])
                    {
                        if (!m_blRootPts[i - 1])
                            continue;

                        graph.Connect((uint)(i + 1), (uint)i, 1, "");
                    }
                }
            }

            List<Tuple<int, int>> SourceTargets = FindSourceTargets(ref graph);

            var Paths = FindPaths(graph, SourceTargets);

            OrderPaths2(ref Paths);
            return Paths;
        }

        private static void ReversePaths()
        {
            Point3d p10, p11, p20, p21;
            double d1, d2;
            for(int i = 0; i<m_Ppaths.Count - 1; i++)
            {
                p10 = m_Ppaths[i][0];
                p11 = m_Ppaths[i][m_Ppaths[i].Count - 1];
                p20 = m_Ppaths[i + 1][0];
                p21 = m_Ppaths[i + 1][m_Ppaths[i + 1].Count - 1];

                d1 = p11.DistanceTo(p21);
                d2 = p11.DistanceTo(p20);

                if (d1 < d2)
                    m_Ppaths[i + 1].Reverse();
            }
        }

        private static void OrderPaths(ref List<List<int>> Paths)
        {
            List<List<int>> OrderedPaths = new List<List<int>>();
            Paths.Sort((x, y) => y.Count.CompareTo(x.Count));
            OrderedPaths.Add(Paths[0]);
            Paths.RemoveAt(0);

            double tD, tDMin;
            int ID;
            bool tReverse;
            bool tBestReverse = false;
            List<Point3d> tPs;
            while (Paths.Count != 0)
            {
                ID = 0;
                tDMin = 9e+9;
                for (int i = 0; i < Paths.Count; i++)
                {
                    tD = FindDist(OrderedPaths.Last(), Paths[i], out tReverse);
                    if (tD < tDMin)
                    {
                        tDMin = tD;
                        ID = i;
                        tBestReverse = tReverse;
                    }
                }

                if(tBestReverse)
                    Paths[ID].Reverse();

                OrderedPaths.Add(Paths[ID]);
                Paths.RemoveAt(ID);
            }

            for(int i = 0; i<OrderedPaths.Count; i++)
            {
                tPs = new List<Point3d>();
                for(int j = 0; j<OrderedPaths[i].Count; j++)
                {
                    tPs.Add(m_CrvPts[OrderedPaths[i][j]]);
                }
                m_Ppaths.Add(tPs);
            }

            Paths = OrderedPaths;
        }

        /// <summary>
        /// Converts each index path to its sample points and appends it to m_Ppaths in the order
        /// given, without reordering; since paths list indices from highest to lowest, points run
        /// from the curve end back to its start.
        /// </summary>
        private static void OrderPaths2(ref List<List<int>> Paths)
        {
            List<Point3d> tPs;
            for (int i = 0; i < Paths.Count; i++)
            {
                tPs = new List<Point3d>();
                for (int j = 0; j < Paths[i].Count; j++)
                {
                    tPs.Add(m_CrvPts[Paths[i][j]]);
                }
                m_Ppaths.Add(tPs);
            }
        }

        private static double FindMinDist(List<int> Paths1, List<int> Paths2)
        {
            double minDist = 9e+9, tDist;
            for(int i = 0; i<Paths1.Count; i++)
            {
                for(int j = 0; j< Paths2.Count; j++)
                {
                    tDist = m_CrvPts[Paths1[i]].DistanceTo(m_CrvPts[Paths2[j]]);
                    if (tDist < minDist)
                        minDist = tDist;
                }
            }
            return minDist; 
        }

        private static double FindDist(List<int> Paths1, List<int> Paths2, out bool blReverse)
        {
            double dist;
            var tP10 = m_CrvPts[Paths1[Paths1.Count - 1]];
            var tP20 = m_CrvPts[Paths2[0]];
            var tP21 = m_CrvPts[Paths2[Paths2.Count - 1]];

            var dist1 = tP10.DistanceTo(tP20);
            var dist2 = tP10.DistanceTo(tP21);

            if(dist1 > dist2)
            {
                dist = dist2;
                blReverse = true;
            }
            else
            {
                dist = dist1;
                blReverse = false;
            }

            return dist;
        }

        private static List<int> SelectBestPath(List<List<int>> Paths, out double L)
        {
            int maxPath = 0;
            double tD, maxD = -9e+9;
            int ID1 = 0, ID2 = 0;
            List<Point3d> tPs;
            List<List<Point3d>> tPsL = new List<List<Point3d>>();
            for(int i = 0; i < Paths.Count; i++)
            {
                tPs = new List<Point3d>();
                tD = 0;
                for (int j = 0; j < (Paths[i].Count - 1); j++)
                {
                    ID1 = Paths[i][j];
                    ID2 = Paths[i][j + 1];

                    tD += m_CrvPts[ID1].DistanceTo(m_CrvPts[ID2]);
                    tPs.Add(m_CrvPts[ID1]);
                }

                tPs.Add(m_CrvPts[ID2]);
                tPsL.Add(tPs);
                if (tD > maxD)
                {
                    maxD = tD;
                    maxPath = i;
                }
            }

            L = maxD;
            m_Ppaths.Add(tPsL[maxPath]);

            return Paths[maxPath];
        }

        /// <summary>
        /// For each source/target pair, runs Dijkstra, drops the two extra nodes and turns node
        /// numbers back into point indices (node 8 becomes point 7). Because the source feeds the
        /// highest index of a group and the lowest feeds the target, each path lists its run in
        /// descending index order. A path is kept only when its size equals its curve's sample
        /// count, meaning every sample of that curve is a root.
        /// </summary>
        private static List<List<int>> FindPaths(Dijkstra.NET.Graph.Graph<int, string> graph, List<Tuple<int, int>> SourceTargets)
        {
            List<List<int>> tPaths = new List<List<int>>();
            List<int> Path;
            for (int i = 0; i < SourceTargets.Count; i++)
            {
                var shortestPath = graph.Dijkstra((uint)SourceTargets[i].Item1, (uint)SourceTargets[i].Item2);
                var nodes = shortestPath.GetPath();

                Path = new List<int>();
                foreach (var node in nodes)
                {
                    var nodeV = (int)node;

                    if (nodeV == SourceTargets[i].Item1 || nodeV == SourceTargets[i].Item2)
                        continue;

                    Path.Add(nodeV - 1);
                }

                // Path always has an entry here, since each group has at least one node wired to
                // both its source and its target.
                var ID = m_PtCrvIDs[Path[0]];
                if (Path.Count == m_CrvLens[ID])
                    tPaths.Add(Path);
            }
            return tPaths;
        }

        /// <summary>
        /// Splits the original nodes into groups with Grow, starting from the lowest unconquered
        /// node, and gives each group its own source and target. blConquered is sized before any
        /// node is added here, so the new source and target nodes are never used as starting
        /// points.
        /// </summary>
        private static List<Tuple<int, int>> FindSourceTargets(ref Dijkstra.NET.Graph.Graph<int, string> graph)
        {
            List<Tuple<int, int>> SourceTargets = new List<Tuple<int, int>>();

            List<bool> blConquered = new List<bool>();
            for (int i = 0; i < graph.NodesCount; i++)
                blConquered.Add(false);

            List<int> tNodes;
            Tuple<int, int> SourceTarget;

            for (int i = 0; i < blConquered.Count; i++)
            {
                if (blConquered[i])
                    continue;

                tNodes = Grow(graph, i + 1, ref blConquered);
                SourceTarget = SetSourceTarget(ref graph, tNodes);
                SourceTargets.Add(SourceTarget);
            }

            return SourceTargets;
        }

        /// <summary>
        /// Finds the group's lowest and highest point index, adds nodes NodesCount+1 and
        /// NodesCount+2, and connects source → highest point and lowest point → target at cost 1.
        /// Example: nodes 6, 7, 8 in a 10-node graph are points 5 to 7; source 11 links to node 8
        /// and node 6 links to target 12, giving the path 11, 8, 7, 6, 12, and the next group gets
        /// 13 and 14. In a one-node group the single node links to both.
        /// </summary>
        private static Tuple<int,int> SetSourceTarget(ref Dijkstra.NET.Graph.Graph<int, string> graph, List<int> NodeIDs)
        {
            //initialize Source, Target Pt ID
            Tuple<int, int> tST;

            //find the min and max ID
            int minID = 999999;
            int maxID = -999999;
            int tID;
            for(int i = 0; i<NodeIDs.Count; i++)
            {
                tID = NodeIDs[i] - 1;
                if (tID < minID)
                    minID = tID;
                if (tID > maxID)
                    maxID = tID;
            }

            int sourceID = (graph.NodesCount + 1);
            int targetID = (graph.NodesCount + 2);

            // Adding the nodes
            graph.AddNode(sourceID);
            graph.AddNode(targetID);
            tST = new Tuple<int, int>(sourceID, targetID);

            // Adding the connections
            for (int i = 0; i < NodeIDs.Count; i++)
            {
                tID = NodeIDs[i] - 1;

                if (tID == minID)
                    graph.Connect((uint)NodeIDs[i], (uint)targetID, 1, "");

                if (tID == maxID)
                    graph.Connect((uint)sourceID, (uint)NodeIDs[i], 1, "");
            }

            return tST;
        }


        /// <summary>
        /// Collects nodes breadth-first from NodeID: for each collected root node, every parent (a
        /// node with an edge into it, here the next point of the same curve) not yet conquered is
        /// added and marked. Starting at the lowest node of a run this walks upward, e.g. node 6,
        /// then 7, then 8; non-root nodes are not expanded and form groups of one.
        /// </summary>
        private static List<int> Grow(Dijkstra.NET.Graph.Graph<int,string> graph, int NodeID, ref List<bool> blConquered)
        {
            List<int> NodeIDs = new List<int>();
            NodeIDs.Add(NodeID);
            blConquered[NodeID - 1] = true;

            IEnumerable<uint> tNodes;
            for (int i = 0; i < NodeIDs.Count; i++)
            {
                if (!m_blRootPts[NodeIDs[i] - 1])
                    continue;

                tNodes = graph.Parents((uint)NodeIDs[i]);

                foreach (var node in tNodes)
                {
                    var nodeV = (int)node;

                    if (blConquered[nodeV - 1])
                        continue;
                    NodeIDs.Add(nodeV);
                    blConquered[nodeV - 1] = true;
                }
            }
            return NodeIDs;
        }

        /// <summary>
        /// Resets settings and the lists later steps only add to; without this, m_Curves, m_Ppaths
        /// and m_CrvLens would keep entries from a previous solve.
        /// </summary>
        private static void Init()
        {
            m_HalfApexAngle = 60;
            m_MinDist = 5;
            m_Curves = new List<Curve>();
            m_Ppaths = new List<List<Point3d>>();
            m_CrvLens = new List<int>();
        }

        /// <summary>
        /// Builds a capped cone on the world XY plane with height 10 and radius 10·tan(60°) ≈
        /// 17.32, so its half-angle equals m_HalfApexAngle, and stores it in m_BC.
        /// </summary>
        private static void ComputeBC()
        {
            Plane tPlane = Plane.WorldXY;

            double tH = 10;
            double tR = tH * Math.Tan(ToRad(m_HalfApexAngle));

            Cone tCone = new Cone(tPlane, tH, tR);
            bool tBlCap = true;
            m_BC = tCone.ToBrep(tBlCap);
        }

        /// <summary>
        /// Compares every pair of sample points, so time and memory grow with the square of the
        /// point count; each row index is logged to a text file. Because the origin sits
        /// m_TubeRadius above point i, i itself lies straight down at 180° and never falls in its
        /// own cone, and points level with i point below horizontal and fall outside as well.
        /// </summary>
        private static void ComputeAccessibilityGraph()
        {
            m_Accessibility = new List<List<bool>>();
            List<bool> blAccessible;
            Point3d tOrigin;
            Vector3d tDir;
            double angle;

            string filepath = "D://Models//3Axis//Log-Accessibility.txt";
            File.Delete(filepath);
            File.AppendAllText(filepath, m_CrvPts.Count.ToString() + " curve points\n");
            for (int i = 0; i<m_CrvPts.Count; i++)
            {
                File.AppendAllText(filepath, i.ToString() + "\n");
                blAccessible = new List<bool>();

                tOrigin = m_CrvPts[i] + m_TubeRadius * Vector3d.ZAxis;
                for(int j = 0; j < m_CrvPts.Count; j++)
                {
                    tDir = m_CrvPts[j] - tOrigin;
                    angle = Vector3d.VectorAngle(tDir, Vector3d.ZAxis);
                    if (angle <= ToRad(m_HalfApexAngle))
                        blAccessible.Add(true);
                    else
                        blAccessible.Add(false);
                }

                m_Accessibility.Add(blAccessible);
            }
        }

        /// <summary>
        /// Degrees to radians: 60 gives π/3 ≈ 1.0472.
        /// </summary>
        public static double ToRad(double angle)
        {
            return (Math.PI / 180.0) * angle;
        }

        public static double ToDeg(double angle)
        {
            return (180.0/Math.PI) * angle;
        }

        /// <summary>
        /// Samples each curve at arc-length spacing m_TubeRadius, start included, appending points
        /// to m_CrvPts, their curve index to m_PtCrvIDs and the per-curve count to m_CrvLens. A
        /// curve that DivideByLength returns null for is removed and i is stepped back, so the next
        /// curve takes its index and ids stay aligned with m_Curves.
        /// </summary>
        private static void SetSegments()
        {
            m_CrvPts = new List<Point3d>();
            m_PtCrvIDs = new List<int>();

            double[] tTs;
            int startID, endID;
            for (int i = 0; i < m_Curves.Count; i++)
            {
                startID = m_CrvPts.Count;
                tTs = m_Curves[i].DivideByLength(m_TubeRadius, true);

                if(tTs == null)
                {
                    m_Curves.RemoveAt(i);
                    i--;
                    continue;
                }

                if (m_Curves[i].PointAtEnd.DistanceTo(new Point3d(0.89, -15.33177, 0.40000)) < 0.1)
                    endID = (startID);

                for (int j = 0; j < tTs.Length; j++)
                {
                    m_CrvPts.Add(m_Curves[i].PointAt(tTs[j]));
                    m_PtCrvIDs.Add(i);
                }

                // If the last division point is more than 0.05 from the curve end, the end is
                // added as one more sample: a straight curve 1.0 long with spacing 0.4 gives
                // points at 0, 0.4 and 0.8, and the end at 1.0 is 0.2 away, so the curve gets 4
                // samples.
                if (m_Curves[i].PointAt(tTs[tTs.Length - 1]).DistanceTo(m_Curves[i].PointAtEnd) > 0.05)
                {
                    m_CrvPts.Add(m_Curves[i].PointAtEnd);
                    m_PtCrvIDs.Add(i);
                }
                endID = m_CrvPts.Count;
                m_CrvLens.Add(endID - startID);
            }
        }

        private static void ComputeBVH()
        {
            LinkedList<int> tBV = new LinkedList<int>();
        }

            private static void SetCurves()
        {
            m_TubeRadius = 0.5;

            Line tLine = new Line();
            double sizeX = 5.0, sizeY = 5.0;
            for (double z = 0; z < sizeX; z += (2 * m_TubeRadius))
            {
                for (double n = 0; n < sizeY; n += (2 * m_TubeRadius))
                {
                    tLine = new Line(n * 2 * m_TubeRadius, 0, z * 2 * m_TubeRadius, n * 2 * m_TubeRadius, sizeY, z * 2 * m_TubeRadius);
                    m_Curves.Add(tLine.ToNurbsCurve());
                }
            }
        }

        /// <summary>
        /// Provides an Icon for every component that will be visible in the User Interface.
        /// Icons need to be 24x24 pixels.
        /// </summary>
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("aa42f9fd-04aa-4408-9cde-d1085d19c4ef"); }
        }
    }
}
