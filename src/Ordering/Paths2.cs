/*
 * Builds the same endpoint graph as Paths, but also keeps it as Path records, one per curve
 * endpoint. Each record stores its connectors, costs and optional cutting strips, keyed by target
 * index, next to matrices of costs and intersection flags. The constructor creates the records and
 * calls SetLines, which adds the connectors and then tests them. The test is either against the
 * curves as lines or, in 2D mode, against the vertical ruled strips built by SetPlanes.
 * SetDistance then costs each connector, and Mirror copies the upper-triangle results into the
 * lower half and into the records, zeroing blocked connectors.
 */
using Rhino.Geometry;
using Rhino.Geometry.Intersect;
using System;
using System.Collections.Generic;
using System.Linq;
using Extensions;
using Accord.Math;

namespace Ordering
{
    public class Paths2
    {
        // Data
        List<Curve> curves = new List<Curve>();
        int P_Count = 0;
        /// <summary>
        /// Vertical offset for the strips: the default -0.5 puts each strip between its connector
        /// and a copy half a unit below.
        /// </summary>
        double z = -0.5;
        bool dim2D = false;
        static Line emptyline = new Line(0, 0, 0, 0, 0, 0);
        /// <summary>
        /// Passed to the CurveCurve and CurveSurface calls as both the intersection and the overlap
        /// tolerance.
        /// </summary>
        static double DocumentTolerance = 0.001;

    /// <summary>
    /// These getters return the live arrays and list, not copies.
    /// </summary>
    public int[,] GetDistance => distances;
        public bool[,] GetIntersection => Intersection;
        public Line[,] GetLines => lines;
        public List<List<NurbsSurface>> GetCuttingPlanes => planes;

        public int PointCount => P_Count;
            

        List<Point3d> points = new List<Point3d>();
        /// <summary>
        /// Entry k is endpoint k: even indices are starts and odd indices are ends, as filled by
        /// SetPoints.
        /// </summary>
        List<Path> pth = new List<Path>();
        

        int[,] distances = Matrix.Create(1, 1, 0);
        Line[,] lines = Matrix.Create(1, 1, emptyline);
        List<List<NurbsSurface>> planes = new List<List<NurbsSurface>>();
        bool[,] Intersection = Matrix.Create(1, 1, true);

        public Paths2(List<Curve> curves, bool dim2D = false, double z = -0.5)
        {
            this.dim2D = dim2D;
            this.curves = curves; 
            P_Count = curves.Count * 2;
            this.z = z;
            SetPoints();
            // SetLines also runs the intersection pass, SetDistance and Mirror, so the graph is
            // complete once the constructor returns.
            SetLines();           
            
        }

        private void SetPoints()
        {
            for (int i = 0; i < curves.Count; i++)
            {
                // The start gets index 2i and the end 2i+1, and each Path derives its partner
                // index from this.
                pth.Add(new Path(2 * i, i, curves[i].PointAtStart));
                pth.Add(new Path(2 * i + 1, i, curves[i].PointAtEnd));
            }
        }
        public void SetLines()
        {
            // Unlike Paths, both halves are visited. An odd end therefore gets a connector back to
            // its own start (1→0), while the even start has none to its end (0→1 is skipped).
            for (int from = 0; from < P_Count; from++)
            {
                for (int to = 0; to < P_Count; to++)
                {
                    if (from == to || (from < to && to == from + 1 && from % 2 == 0)) continue;

                    // pth[from] yields a copy of the struct, but the copy shares the same List
                    // fields, so AddLine's entries land in the stored record. Calling SetLines
                    // again appends a second set of entries, and lookups return the first match.
                    pth[from].AddLine(new Line(pth[from].Pt, pth[to].Pt), to);
                }
            }
            // The strips must exist before FindInteresections2D reads them through GetPlane.
            if (dim2D)
            {
                SetPlanes();
                FindInteresections2D();
            }
            else
            {
                FindInteresections();
            }
        }
        public void SetPlanes()
        {
            planes = new List<List<NurbsSurface>>();
            for (int from = 0; from < P_Count; from++)            
            {
                for (int to = 0; to < P_Count; to++)
                {
                    // Skips targets with a zero-length or missing connector, since a missing
                    // target reads as a default Line of length 0. GetPlane then returns null for
                    // those targets.
                    if (pth[from].GetLineLength(to) == 0) continue;
                    // The ruled surface runs between the connector and its copy moved by z, giving
                    // a vertical strip |z| high.
                    pth[from].AddPlane(NurbsSurface.CreateRuledSurface(pth[from].GetLine(to).ToNurbsCurve(), MoveLine(pth[from].GetLine(to)).ToNurbsCurve()), to);
                }
            }
        }

        public void FindInteresections()
        {
            // Reset to all true on each run, so a pair stays blocked unless an endpoint touch at
            // curve parameter exactly 0 or 1 clears it and no other hit follows.
            Intersection = Matrix.Create(P_Count, P_Count, true);    
            for (int from = 0; from < P_Count; from++)
                for (int to = from; to < P_Count; to++)
                {
                    if (from == to || (from < to && to == from + 1 && from % 2 == 0)) continue;
                    bool crossed = false;
                    for (int j = 0; j < curves.Count && !crossed; j++)
                    {
                        // ParameterA is the parameter on curves[j], as in Paths.
                        CurveIntersections x = Rhino.Geometry.Intersect.Intersection.CurveCurve(curves[j], pth[from].GetLine(to).ToNurbsCurve(), DocumentTolerance, DocumentTolerance);
                        if (x.Count() != 0)
                            for (int i = 0; i < x.Count; i++)
                            {
                                if (x[i].ParameterA == 0 || x[i].ParameterA == 1)//line cross verticies and  infact does not intersect
                                {
                                    Intersection[from, to] = false;
                                }
                                else if (x[i].ParameterA > 0 || x[i].ParameterA < 1)
                                {
                                    Intersection[from, to] = true;
                                    crossed = true;
                                    break;
                                }
                            }
                    }
                }
            SetDistance();
            Mirror();
        }
        public void FindInteresections2D()
        {
            Intersection = Matrix.Create(P_Count, P_Count, true);
            for (int from = 0; from < P_Count; from++)
                for (int to = from; to < P_Count; to++)
                {
                    if (from == to || (from < to && to == from + 1 && from % 2 == 0)) continue;
                    bool crossed = false;
                    for (int j = 0; j < curves.Count && !crossed; j++)
                    {
                        // A curve passing through the band between the connector and its shifted
                        // copy counts as a crossing. A curve meeting the strip only at parameter 0
                        // or 1 does not.
                        CurveIntersections x = Rhino.Geometry.Intersect.Intersection.CurveSurface(curves[j], pth[from].GetPlane(to), DocumentTolerance, DocumentTolerance);
                        if (x.Count() != 0)
                            for (int i = 0; i < x.Count; i++)
                            {
                                if (x[i].ParameterA == 0 || x[i].ParameterA == 1)//line cross verticies and  infact does not intersect
                                {
                                    Intersection[from, to] = false;
                                }
                                else if (x[i].ParameterA > 0 || x[i].ParameterA < 1)
                                {
                                    Intersection[from, to] = true;
                                    crossed = true;
                                    break;
                                }
                            }
                    }
                }
            SetDistance();
            Mirror();
        }
        public void SetDistance()
        {
            // Recreated on each call, so earlier costs never carry over.
            distances = Matrix.Create(P_Count, P_Count, 0);
            for (int from = 0; from < P_Count; from++)
                for (int to = from; to < P_Count; to++)
                {
                    if (from == to) continue;//disenable diagonal
                    else if (from < to && to == from + 1 && from % 2 == 0) distances[from, to] = 1;//enable vertical neighbours
                    else
                    {
                        // The int cast applies before the multiplication, so only whole units
                        // count: length 2.345 gives 2 × 100 = 200, and any connector shorter than
                        // 1 costs 0.
                        distances[from, to] = (int)pth[from].GetLineLength(to)*100;// normal distances
                    }
                }
            // Writes the same costs into each record's own distance list, for the upper triangle
            // only.
            for (int from = 0; from < P_Count; from++)
                for (int to = from; to < P_Count; to++)
                {
                    if (from == to) continue;//disenable diagonal
                    else if (from < to && to == from + 1 && from % 2 == 0) pth[from].SetDistance(to, 1);
                    else pth[from].SetDistance(to, (int)pth[from].GetLineLength(to) * 100);
                }
        }
        
        /// <summary>
        /// Open pairs copy both cost and flag into the lower half. Flagged pairs keep cost 1 if
        /// they are a curve's own ends and otherwise get 0 on both sides. Here, 0 therefore marks
        /// the diagonal, a blocked connector or one shorter than 1 unit, unlike the million cost in
        /// Paths.
        /// </summary>
        public void Mirror()
        {
            for (int i = 0; i < Matrix.Rows(Intersection); i++)
            {
                for (int j = i; j < Matrix.Columns(Intersection); j++)
                {
                    if (!Intersection[i, j])
                    {
                        distances[j, i] = distances[i, j];
                        Intersection[j, i] = Intersection[i, j];
                    }                    
                    else
                    {
                        if (distances[i, j] == 1) distances[j, i] = distances[i, j];
                        else
                        {
                            distances[i, j] = 0;
                            distances[j, i] = distances[i, j];
                        }
                    }
                }
            }
            // Same pass over the records: open pairs copy distance and connector from i's entry to
            // j's. Blocked ones clear i's entry to 0 and the empty line, then copy that to j's.
            // SetLine and SetDistance ignore targets a record lacks.
            for (int i = 0; i < P_Count; i++)
            {
                for (int j = i; j < P_Count; j++)
                {
                    if (!Intersection[i, j])
                    {
                        pth[j].SetDistance(i, pth[i].GetDistance(j));
                        Intersection[j, i] = Intersection[i, j];
                        pth[j].SetLine(i,pth[i].GetLine(j));
                    }
                    else
                    {
                        if (pth[i].GetDistance(j) == 1)
                            pth[j].SetDistance(i, pth[i].GetDistance(j));
                        else
                        {
                            pth[i].SetDistance(j, 0);
                            pth[i].SetLine(j, emptyline);
                            pth[j].SetLine(i, pth[i].GetLine(j));
                            pth[j].SetDistance(i, pth[i].GetDistance(j));
                        }                   
                    }
                }
            }

        }
        /// <summary>
        /// Line is a struct passed by value, so transforming the parameter leaves the stored
        /// connector unchanged.
        /// </summary>
        private Line MoveLine(Line line)
        {
            var translation = Transform.Translation(0, 0, z);
            line.Transform(translation);
            return line;
        }
        
        #region Structures

        /// <summary>
        /// One endpoint with its connectors, costs and strips, each stored as a (value, target
        /// index) pair. The lists are references shared by every copy of the struct, so list
        /// changes made through a copy persist, while plain fields such as isused change only on
        /// the copy they are set on.
        /// </summary>
        public struct Path
        {
            private int Pt_IDX;
            private int Crv_IDX;
            public Point3d Pt { get; }
            private int Adj_Pt_idx;
            private bool isused;
            private List<(Line,int)> LineList;
            private List<(NurbsSurface, int)> PlaneList;
            private List<(int, int)> distanceList;

            
            
            public Path(int Pt_IDX, int Crv_IDX, Point3d Pt)
            {
                this.Pt_IDX = Pt_IDX;
                this.Crv_IDX = Crv_IDX;
                this.Pt = Pt;
                isused = false;
                LineList = new List<(Line, int)>();
                PlaneList = new List<(NurbsSurface, int)>();
                distanceList = new List<(int, int)>();
                // The partner is the other end of the same curve: 6 gives 7, and 7 gives 6.
                if (Pt_IDX % 2 == 0)
                    Adj_Pt_idx = Pt_IDX + 1;
                else Adj_Pt_idx = Pt_IDX - 1;
            }
            public int GetNeighbour => Adj_Pt_idx;
            public int GetPointIndex => Pt_IDX;
            public int GetCurveIndex => Crv_IDX;

            public Point3d GetPoint() => Pt;
            public bool SetCondition { set => isused = value; }
            public bool isUsed => isused;
            /// <summary>
            /// Appends a distance of 0 in step with the line, so both lists keep the same length
            /// and matching positions.
            /// </summary>
            public void AddLine(Line line, int to)
            {
                LineList.Add((line, to));
                distanceList.Add((0, to));
            }
            public void AddPlane(NurbsSurface plane, int to)
            {
                PlaneList.Add((plane, to));
            }
            /// <summary>
            /// List.Find returns a default tuple when no entry has this target, which gives a
            /// default Line of length 0; GetDistance likewise gives 0 and GetPlane gives null.
            /// </summary>
            public Line GetLine(int to)
            {
                return LineList.Find(x => x.Item2 == to).Item1;                
            }
            public void SetLine(int to, Line Value)
            {
                int j = LineList.FindIndex(x => x.Item2 == to);
                if (j == -1) return;
                LineList[j] = (Value, to);
            }
            public int GetDistance(int to)
            {
                return distanceList.Find(x => x.Item2 == to).Item1;
            }
            /// <summary>
            /// Finds the position in LineList rather than distanceList, which depends on AddLine
            /// keeping the two aligned; unknown targets are ignored.
            /// </summary>
            public void SetDistance(int to, int value)
            {
                int j = LineList.FindIndex(x => x.Item2 == to);
                if (j == -1) return;
                distanceList[j] = (value, to);
            }
            public double GetLineLength(int to)
            {
                (Line, int) x = LineList.Find(x => x.Item2 == to);
                return x.Item1.Length;
                
            }
            public NurbsSurface GetPlane(int to)
            {
                return PlaneList.Find(x => x.Item2 == to).Item1;
            }

        }

        #endregion

    }
}
