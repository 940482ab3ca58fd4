/*
 * Builds a weighted graph over curve endpoints: each curve gives a start node at even index 2i and
 * an end node at 2i+1. The constructor joins every pair of endpoints with a straight connector and
 * flags connectors that cross a curve's interior. It turns the rest into integer costs and keeps
 * the originals in distances, lines and Intersection. Working copies prefixed Remaining are then
 * updated by ExcludeLines as a print order grows. That step retires finished endpoints and blocks
 * connectors crossing jumps already taken. BackUp and ResetChanges restore the copies from a
 * snapshot or from the originals.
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
    public class Paths
    {
        // MAX
        private const int million = 1000000;

        /// <summary>
        /// Passed to every CurveCurve call here as both the intersection and the overlap tolerance.
        /// </summary>
        static double DocTol = 0.0001;
        /// <summary>
        /// Lengths are multiplied by this before truncation to int, which keeps two decimals:
        /// length 2.345 gives 234.
        /// </summary>
        static int DistCoef = 100;
        /// <summary>
        /// Zero-length line at the origin, used as the placeholder for a pair with no usable
        /// connector; Line is a struct, so each assignment stores a copy.
        /// </summary>
        static Line emptyline = new Rhino.Geometry.Line(0, 0, 0, 0, 0, 0);
        

        /// <summary>
        /// These getters return the live arrays, not copies, so a caller writing into them changes
        /// this object; GetDistance exposes the working costs and AllDistance the original ones.
        /// </summary>
        public int[,] GetDistance => RemainingDistances;
        public int[,] AllDistance => distances;
        public bool[,] GetIntersection => Intersection;
        public Line[,] GetLines => lines;
        public Line[,] GetRemainingLines => RemainingLines;

        public int PointCount => P_Count;
            
        // Data
        List<Curve> curves = new List<Curve>();
        /// <summary>
        /// Twice the curve count; after construction every matrix here is P_Count by P_Count.
        /// </summary>
        int P_Count = 0;
        bool dim2D = false;

        List<Rhino.Geometry.Point3d> points = new List<Rhino.Geometry.Point3d>();
        
        /// <summary>
        /// 1 by 1 placeholders from Accord's Matrix.Create, which the constructor replaces with
        /// full-size matrices.
        /// </summary>
        int[,] distances = Matrix.Create(1, 1, 0);
        Line[,] lines = Matrix.Create(1, 1, emptyline);
        bool[,] Intersection = Matrix.Create(1, 1, true);

        /// <summary>
        /// Working copies that ExcludeLines and RemainingInteresections modify, while the originals
        /// above stay as computed.
        /// </summary>
        int[,] RemainingDistances = Matrix.Create(1, 1, 0);
        Line[,] RemainingLines = Matrix.Create(1, 1, emptyline);
        List<List<NurbsSurface>> RemainingPlanes = new List<List<NurbsSurface>>();
        bool[,] RemainingIntersection = Matrix.Create(1, 1, true);

        /// <summary>
        /// Connectors between different curves along the current print order, rebuilt by each
        /// ExcludeLines call and read by RemainingInteresections.
        /// </summary>
        List<Line> NewPaths = new List<Line>();

        /// <summary>
        /// Snapshot of the working copies, taken by ExcludeLines and restored by BackUp.
        /// </summary>
        int[,] BackUpDistances = Matrix.Create(1, 1, 0);
        Line[,] BackUpLines = Matrix.Create(1, 1, emptyline);
        List<List<NurbsSurface>> BackUpPlanes = new List<List<NurbsSurface>>();
        bool[,] BackUpIntersection = Matrix.Create(1, 1, true);

        public Paths(List<Curve> curves, bool dim2D = false)
        {
            this.dim2D = dim2D;
            this.curves = curves; 
            P_Count = curves.Count * 2;

            lines = Matrix.Create(P_Count, P_Count, emptyline);
            Intersection = Matrix.Create(P_Count, P_Count, true);
            distances = Matrix.Create(P_Count, P_Count, 0);

            RemainingLines = Matrix.Create(P_Count, P_Count, emptyline);
            RemainingIntersection = Matrix.Create(P_Count, P_Count, true);
            RemainingDistances = Matrix.Create(P_Count, P_Count, 0);

            BackUpLines = Matrix.Create(P_Count, P_Count, emptyline);
            BackUpIntersection = Matrix.Create(P_Count, P_Count, true);
            BackUpDistances = Matrix.Create(P_Count, P_Count, 0);



            // The order matters. SetLines indexes the point list filled by SetPoints.
            // FindInteresections needs the lines and then derives the distances and mirrors the
            // matrices.
            SetPoints();
            SetLines();
            FindInteresections();

            // The working copies start equal to the originals.
            for (int m = 0; m < P_Count; m++) for (int i = 0; i < P_Count; i++)
                {
                    RemainingDistances[m, i] = distances[m, i];
                    RemainingLines[m, i] = lines[m, i];
                    RemainingIntersection[m, i] = Intersection[m, i];

                }
        }

        private void SetPoints()
        {
            for (int i = 0; i < curves.Count; i++)
            {
                // Starts go to even indices and ends to odd ones, e.g. curve 3 gives points 6 and
                // 7, so index / 2 recovers the curve.
                points.Add(curves[i].PointAtStart);
                points.Add(curves[i].PointAtEnd);
            }
        }
        private void SetLines()
        {
            for (int from = 0; from < points.Count; from++)
            {
                // Only the upper triangle, from ≤ to, is filled here.
                for (int to = from; to < points.Count; to++)
                {
                    // Skips the diagonal and each curve's own start-to-end pair (even from, to =
                    // from + 1). For example, 4→5 is curve 2 itself and is skipped, while 5→6
                    // joins two curves and is kept.
                    if (from == to || (from < to && to == from + 1 && from % 2 == 0)) continue;
                    lines[from, to] = (new Rhino.Geometry.Line(points[from], points[to]));
                }
            }
        }
    
        private void FindInteresections()
        {
            for (int from = 0; from < Matrix.Rows(lines); from++)
                for (int to = from; to < Matrix.Columns(lines); to++)
                {
                    if (from == to || (from < to && to == from + 1 && from % 2 == 0)) continue;
                    // Intersection starts true, so a pair becomes usable only when an endpoint
                    // touch sets it false and no interior crossing follows.
                    bool crossed = false;
                    // Every connector touches the curves at its own two ends, so endpoint hits are
                    // expected. The loop stops at the first interior crossing on any curve.
                    for (int j = 0; j < curves.Count && !crossed; j++)
                    {
                        CurveIntersections x = Rhino.Geometry.Intersect.Intersection.CurveCurve(curves[j], lines[from, to].ToNurbsCurve(), DocTol, DocTol);
                        if (x.Count() != 0)
                            for (int i = 0; i < x.Count; i++)
                            {
                                // ParameterA is the parameter on the curve, and only exactly 0 or
                                // 1 counts as an endpoint touch, which matches endpoints of curves
                                // whose domain runs from 0 to 1. Any other hit parameter reaches
                                // the next branch and counts as a crossing.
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
            // Costs depend on the final Intersection flags, and the three matrices hold values
            // only at from ≤ to before Mirror runs.
            SetDistance();
            Mirror();
        }
        private void SetDistance()
        {
            for (int from = 0; from < Matrix.Rows(lines); from++)
                for (int to = from; to < Matrix.Columns(lines); to++)
                {
                    // The diagonal keeps cost 0. A curve's own end pair costs 1, so running along
                    // a curve is almost free next to any jump.
                    if (from == to) continue;//disenable diagonal
                    else if (from < to && to == from + 1 && from % 2 == 0) distances[from, to] = 1;//enable vertical neighbours
                    else
                    {
                        // An open connector 1.5 long costs 150; a blocked one gets the million
                        // cost and the placeholder line.
                        if (!Intersection[from, to]) distances[from, to] = (int)(lines[from, to].Length * DistCoef);//normal distances
                        else
                        {
                            distances[from, to] = million;
                            lines[from, to] = new Rhino.Geometry.Line(0, 0, 0, 0, 0, 0);
                        }
                    }
                }
        }
        
        private void Mirror()
        {
            distances.Mirror();
            Intersection.Mirror();
            lines.Mirror();
        }
        /// <summary>
        /// PrintOrder holds endpoint indices in visiting order. It must not be empty, because Last
        /// throws on an empty list.
        /// </summary>
        public void ExcludeLines(List<int> PrintOrder)
        {

            // A snapshot is taken only when the last two entries are the two ends of one curve,
            // e.g. … 6, 7 (6 / 2 = 7 / 2 = 3). BackUp then returns to the state saved before this
            // call changes anything.
            if (PrintOrder.Last() != PrintOrder.SecondLast() && PrintOrder.Last() / 2 == PrintOrder.SecondLast() / 2)
            {
                for (int m = 0; m < P_Count; m++) for (int i = 0; i < P_Count; i++)
                    {
                        BackUpDistances[m, i] = RemainingDistances[m, i];
                        BackUpIntersection[m, i] = RemainingIntersection[m, i];
                        BackUpLines[m, i] = RemainingLines[m, i];
                    }
            }

            // An entry other than the last is retired only when its curve has both ends in
            // PrintOrder: its row and column get cost 0, the empty line and intersection true. For
            // [0, 1, 5, 4], entries 0, 1 and 5 are cleared, while 4 is last and keeps its row.
            for (int from = 0; from < PrintOrder.Count-1; from++)
                for (int to = 0; to < P_Count; to++)
                {
                    if (PrintOrder[from] % 2 == 0 && !PrintOrder.Contains(PrintOrder[from] +1))
                    {
                        continue;
                    }
                    else if (PrintOrder[from] % 2 == 1 && !PrintOrder.Contains(PrintOrder[from] - 1))
                    {
                        continue;
                    }
                    else
                    {
                        RemainingDistances[PrintOrder[from], to] = 0;
                        RemainingLines[PrintOrder[from], to] = emptyline;
                        // Flagging the cleared pairs as true also keeps them out of
                        // RemainingInteresections, which skips flagged pairs.
                        RemainingIntersection[PrintOrder[from], to] = true;

                        RemainingDistances[to, PrintOrder[from]] = 0;
                        RemainingLines[to, PrintOrder[from]] = emptyline;
                        RemainingIntersection[to, PrintOrder[from]] = true;
                    }

                }

            // Only jumps between curves are kept. For [0, 1, 5, 4], the steps 0→1 and 5→4 run
            // along curves and are skipped, which leaves the single line from point 1 to point 5.
            NewPaths = new List<Line>();
            for (int i = 0; i < PrintOrder.Count-1; i++)
            {
                if (PrintOrder[i] % 2 == 0 && PrintOrder[i + 1] != PrintOrder[i]+1) NewPaths.Add(new Line(points[PrintOrder[i]], points[PrintOrder[i+1]]));
                else if (PrintOrder[i] % 2 == 1 && PrintOrder[i + 1] != PrintOrder[i]-1) NewPaths.Add(new Line(points[PrintOrder[i]], points[PrintOrder[i + 1]]));

            }
            RemainingInteresections();
        }
        /// <summary>
        /// Re-tests every still-open connector against the jumps in NewPaths, skipping own-curve
        /// pairs and pairs flagged in either direction. The geometry comes from the original lines
        /// matrix, and both halves are written directly.
        /// </summary>
        private void RemainingInteresections()
        {
            for (int from = 0; from < Matrix.Rows(lines); from++)
                for (int to = from; to < Matrix.Columns(lines); to++)
                {
                    if (from == to || (from < to && to == from + 1 && from % 2 == 0)) continue;
                    else if (RemainingIntersection[from, to] || RemainingIntersection[to, from]) continue;                   
                    bool crossed = false;
                    for (int j = 0; j < NewPaths.Count && !crossed; j++)
                    {
                        CurveIntersections x = Rhino.Geometry.Intersect.Intersection.CurveCurve(NewPaths[j].ToNurbsCurve(), lines[from, to].ToNurbsCurve(), DocTol, DocTol);
                        if (x.Count() != 0)
                            for (int i = 0; i < x.Count; i++)
                            {
                                if (x[i].ParameterA == 0 || x[i].ParameterA == 1)//line cross verticies and  infact does not intersect
                                {
                                    RemainingIntersection[from, to] = false;
                                    RemainingIntersection[to, from] = false;
                                }
                                else if (x[i].ParameterA > 0 || x[i].ParameterA < 1)
                                {
                                    // A crossing blocks the pair in both directions with the same
                                    // million cost and placeholder line as in SetDistance.
                                    RemainingIntersection[from, to] = true;
                                    RemainingIntersection[to, from] = true;

                                    RemainingDistances[from, to] = million;
                                    RemainingDistances[to, from] = million;

                                    RemainingLines[from, to] = new Rhino.Geometry.Line(0, 0, 0, 0, 0, 0);
                                    RemainingLines[to, from] = new Rhino.Geometry.Line(0, 0, 0, 0, 0, 0);
                                    crossed = true;
                                    break;
                                }
                            }
                    }
                }
           
        }

        /// <summary>
        /// Restores the working matrices from the last snapshot. Before any snapshot, it restores
        /// the constructor's fill of zeros, empty lines and true.
        /// </summary>
        public void BackUp()
        {
            for (int m = 0; m < P_Count; m++) for (int i = 0; i < P_Count; i++)
                {
                    RemainingDistances[m, i] = BackUpDistances[m, i];
                    RemainingIntersection[m, i] = BackUpIntersection[m, i];
                    RemainingLines[m, i] = BackUpLines[m, i];
                }
        }
        /// <summary>
        /// Drops all exclusions by copying the original matrices back into the working copies.
        /// </summary>
        public void ResetChanges()
        {
            for (int m = 0; m < P_Count; m++) for (int i = 0; i < P_Count; i++)
                {
                    RemainingDistances[m,i] = distances[m, i];
                    RemainingIntersection[m, i] = Intersection[m, i];
                    RemainingLines[m, i] = lines[m, i];
                }
        }
    }
}
