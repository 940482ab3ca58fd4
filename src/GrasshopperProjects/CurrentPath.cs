/*
 * Turns print-path curves and a running vertex index into a tube Brep for the path being printed
 * now. SolveInstance reads the curves, a 1-based index, per-curve radii and a cap mode, and
 * CurrentCurveParallel asks SetTubeParallel which curve the index falls in and which of its
 * leading vertices are reached. CurrentCurveParallel then interpolates those vertices, rebuilds
 * the result as a smoother NURBS curve and sweeps a pipe at that curve's radius. The outputs are
 * the pipe, or null when fewer than two points are reached, and the zero-based index of the
 * current curve. CurrentCurve with SetTube follows a similar route that counts control points
 * instead of polyline vertices.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.Threading.Tasks;

namespace GrasshopperProjects
{
    public class CurrentPath : GH_Component
    {
        /// <summary>
        /// Places the component in the Printing tab under the Simulation panel.
        /// </summary>
        public CurrentPath()
          : base("CurrentPath", "Nickname",
            "Description",
            "Printing",
            "Simulation")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Printing Paths", "PrintPaths", "", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Index", "Idx", "", GH_ParamAccess.item);
            pManager.AddNumberParameter("Radii", "Radii", "", GH_ParamAccess.list);
            // Optional, defaulting to 1; the value is cast straight to PipeCapMode, whose None,
            // Flat and Round are 0, 1 and 2.
            pManager.AddIntegerParameter("PipeCap", "Cap", "0 = None, 1 = Flat, 2 = Round", GH_ParamAccess.item, 1);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Current Path", "Curve", "", GH_ParamAccess.item);
            pManager.AddIntegerParameter("CurveIndex", "Idx", "", GH_ParamAccess.item);
        }

        /// <summary>
        /// Static, so the cap read in the last solve is shared by every instance.
        /// </summary>
        private static int cap = 1; //0: None, 1: Flat, 2: Round

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            var PrintPaths = new List<Curve>();
            var idx = 0;
            var radii = new List<double>();


            DA.GetDataList(0, PrintPaths);
            DA.GetData(1, ref idx);
            DA.GetDataList(2, radii);
            DA.GetData(3, ref cap);
            // Makes the index zero-based; CurrentCurveParallel adds one back and SetTubeParallel
            // another, so SetTubeParallel works with the input plus one.
            idx--;

            CurrentCurveParallel(PrintPaths, idx, radii, out Brep brep, out int idxNum);

            DA.SetData(0, brep);
            DA.SetData(1, idxNum);
        }

        /// <summary>
        /// The last group from SetTube is the curve in progress, and fewer than two points give no
        /// tube; the radius is looked up by that group's point count, not by the curve index.
        /// </summary>
        private void CurrentCurve(List<Curve> PrintPaths, int idx, List<double> radii, out Brep brep, out int idxNum)
        {
            var InternalPrintPaths = SetTube(PrintPaths, idx);
            Brep[] tubes;

            if (InternalPrintPaths[InternalPrintPaths.Count - 1].Count < 2)
            {
                brep = null;
                idxNum = InternalPrintPaths.Count - 1;
            }
            else
            {
                // Degree-1 interpolation joins the points with straight segments, and the pipe
                // follows crv directly.
                var crv = Curve.CreateInterpolatedCurve(InternalPrintPaths[InternalPrintPaths.Count - 1], 1);
                var r = radii[InternalPrintPaths[InternalPrintPaths.Count - 1].Count];
                var nurbsCrv = crv.Rebuild(25, 1, true);
                tubes = Brep.CreatePipe(crv, r, true, (PipeCapMode)cap, true, GH_Component.DocumentTolerance(), GH_Component.DocumentAngleTolerance());
                if (tubes.Length != 0)
                    brep = tubes[0];
                else
                    brep = null;
                idxNum = InternalPrintPaths.Count - 1;
            }
        }
        /// <summary>
        /// Example: polylines of 5 and 4 vertices with input Idx 7 reach SetTubeParallel as 8,
        /// which returns the first 3 vertices of the second polyline and idxNum 2; here it becomes
        /// 1, so radii[1] is used and the 3 points are rebuilt at degree 2.
        /// </summary>
        private void CurrentCurveParallel(List<Curve> PrintPaths, int idx, List<double> radii, out Brep brep, out int idxNum)
        {
            idx++;
            var ptlist = SetTubeParallel(PrintPaths, idx, out idxNum);
            var InternalPrintPaths = new List<Point3d>(ptlist);
            
            // SetTubeParallel returns a 1-based curve number; this makes it the zero-based index
            // used for radii and the output.
            idxNum--;
            // Fewer than two points cannot define a curve, so no tube is made.
            if (InternalPrintPaths.Count < 2)
            {
                brep = null;
            }
            else
            {
                var crv = Curve.CreateInterpolatedCurve(InternalPrintPaths, 1);
                // radii needs one entry per curve, up to and including the current one.
                var r = radii[idxNum];
                var tubes = new Brep[1];
                // Short point lists are rebuilt with as many control points as there are points
                // (at least three), at degree 2. Longer lists are capped at 25 control points, at
                // degree 3.
                if (InternalPrintPaths.Count < 25)
                {
                    NurbsCurve nurbsCrv = crv.Rebuild(Math.Max(ptlist.Length, 3), 2, true);

                    // The pipe uses local blending and rail fitting with the document's distance
                    // and angle tolerances.
                    tubes = Brep.CreatePipe(nurbsCrv, r, true, (PipeCapMode)cap, true, GH_Component.DocumentTolerance(), GH_Component.DocumentAngleTolerance());
                }

                else
                {
                    NurbsCurve nurbsCrv = crv.Rebuild(25, 3, true);
                    
                    tubes = Brep.CreatePipe(nurbsCrv, r, true, (PipeCapMode)cap, true, GH_Component.DocumentTolerance(), GH_Component.DocumentAngleTolerance());
                }
                
                // Only the first Brep is kept; an empty result outputs null.
                if (tubes.Length != 0)
                    brep = tubes[0];
                else
                    brep = null;
            }
        }

        /// <summary>
        /// Collects control points curve by curve, one list per curve, stopping once idx + 2 points
        /// are taken in total, so the last list holds the partial curve. Example: control-point
        /// counts 5 and 4 with idx 5 give lists of 5 and 2 points, and later curves are left out.
        /// </summary>
        private List<List<Point3d>> SetTube(List<Curve> PrintPaths, int idx)
        {
            var InternalPrintPaths = new List<List<Point3d>>();
            var counter = 0;

            for (int i = 0; i < PrintPaths.Count; i++)
            {
                var pts = new List<Point3d>();
                var nc = PrintPaths[i].ToNurbsCurve();
                for (int j = 0; j < nc.Points.Count; j++)
                {
                    if (counter > idx + 1)
                    {
                        break;
                    }
                    pts.Add(nc.Points[j].Location);
                    counter++;
                }
                InternalPrintPaths.Add(pts);
                if (counter > idx + 1)
                {
                    break;
                }
            }

            return InternalPrintPaths;
        }

        /// <summary>
        /// subLenSum[i] holds the total vertex count of curves 0..i; the loop stops at the first
        /// curve whose total reaches idx, after its own +1. idxnum reports how many curves were
        /// examined, which is the 1-based number of the current curve.
        /// </summary>
        private Point3d[] SetTubeParallel(List<Curve> PrintPaths, int idx, out int idxnum)
        {
            var counter = 0;
            Polyline poly;
            idx++;

            var subLenSum = new List<int>();
            bool Const;
            for (int i = 0; i < PrintPaths.Count; i++)
            {
                Const = PrintPaths[i].TryGetPolyline(out Polyline nc);
                if (Const)
                {
                    if (i == 0)
                        subLenSum.Add(nc.Count);
                    else
                        subLenSum.Add(subLenSum[i - 1] + nc.Count);
                    if (subLenSum[i] < idx)
                    {
                        counter++;
                    }

                    else
                    {
                        break;
                    }
                }

                else
                {
                    // A curve that is not a polyline is counted by control points and compared
                    // against idx + 1.
                    NurbsCurve nurbsCrv = PrintPaths[i].ToNurbsCurve();
                    if (i == 0)
                        subLenSum.Add(nurbsCrv.Points.Count);
                    else
                        subLenSum.Add(subLenSum[i - 1] + nurbsCrv.Points.Count);
                    if (subLenSum[i] < idx + 1)
                    {
                        counter++;
                    }

                    else
                    {
                        break;
                    }
                }
            }

            var PointList = new Point3d[0];

            // Points are returned only when the current curve is a polyline; otherwise the array
            // stays empty and the caller outputs null.
            Const = (PrintPaths[subLenSum.Count - 1].TryGetPolyline(out poly));
            if (Const)
            {
                var count = 0;
                // With earlier curves, count is how far idx reaches past the previous curves'
                // total.
                if (subLenSum.Count > 1)
                    count = idx - subLenSum[subLenSum.Count - 2];
                else
                {
                    // With one curve examined, an idx within its vertex count takes idx points;
                    // otherwise only the excess beyond it.
                    if (idx <= subLenSum[0])
                        count = idx;
                    else
                    {
                        count = idx - subLenSum[0];
                    }
                }
                PointList = new Point3d[count];
                // Each j writes only its own slot, so the vertices land in order even when read in
                // parallel.
                Parallel.For(0, count, j =>
                {
                    PointList[j] = poly.ToPolylineCurve().Point(j);
                    counter++;
                });
            }


            idxnum = subLenSum.Count;
            return PointList;
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                return null;
            }
        }

        public override Guid ComponentGuid
        {
            get { return new Guid("9a9175f6-3d6e-4d77-854f-40026d5cb67b"); }
        }
    }
}
