/*
 * Turns a list of curves into pipe surfaces and returns the pipes along with the rebuilt curves.
 * SolveInstance reads the curves, radii, segment count and cap mode, then rebuilds every curve in
 * parallel. It then pipes each rebuilt curve with the radius at the same index and outputs the
 * pipes as a tree with one branch per curve. The private SetTubes overloads and SetCurvesList
 * share one trimming rule: walking the polylines in order with a single vertex counter, they keep
 * at most EndIndex + 2 vertices across all paths.
 */
using Grasshopper;
using Grasshopper.Kernel;

using Rhino.Geometry;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using Grasshopper.Kernel.Data;

namespace GrasshopperProjects
{
    public class AllPaths : GH_Component
    {
        /// <summary>
        /// Registers under the Printing tab and Simulation panel; the name, nickname and
        /// description strings are shown to users as they stand.
        /// </summary>
        public AllPaths()
          : base("AllPaths", "Nickname",
              "Description",
              "Printing", "Simulation")
        {

        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Printing Paths", "Print Paths", "", GH_ParamAccess.list);
            pManager.AddIntegerParameter("End Index", "EndIndex", "", GH_ParamAccess.item);
            // Radii are read by curve index, so this list needs at least one value per input
            // curve.
            pManager.AddNumberParameter("Curve Radii", "Curve Radii", "", GH_ParamAccess.list);
            // Defaults to 25 and becomes the control-point count passed to Rebuild for every
            // curve.
            pManager.AddIntegerParameter("Segment Number", "Segment", "", GH_ParamAccess.item, 25);
            // Cast straight to PipeCapMode, so 0, 1 and 2 map to None, Flat and Round; defaults to
            // Flat.
            pManager.AddIntegerParameter("PipeCap", "Cap", "0 = None, 1 = Flat, 2 = Rounded", GH_ParamAccess.item, 1);
        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            // Declared as a list, but SolveInstance fills it with a tree holding one branch per
            // input curve.
            pManager.AddBrepParameter("All pipes", "Allpipes", "", GH_ParamAccess.list);
            pManager.AddCurveParameter("All curves", "Curves", "", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {


            //Set New List Private
            List<Curve> PrintPaths = new List<Curve>();

            //EndIndex
            int EndIndex = 0;
            //Set Segment number:
            int CurveSegments = 0;
            int cap = 1;

            //Get Radii
            List<double> radii = new List<double>();

            //Get Path list
            DA.GetDataList(0, PrintPaths);

            //Get End Index
            DA.GetData(1, ref EndIndex);


            //Everybody needs Radii!!!
            DA.GetDataList(2, radii);

            //Curve SEgment;s
            DA.GetData(3, ref CurveSegments);
         

            DA.GetData(4, ref cap);


            //Do Parallel Stuff

            Curve[] curves = new Curve[PrintPaths.Count];
            // Jagged because CreatePipe can return several Breps for one curve; each slot is
            // written by exactly one loop iteration, so the parallel loops need no locking.
            Brep[][] pipes = new Brep[PrintPaths.Count][];


            Parallel.For(0, PrintPaths.Count, i =>
            {
                // Rebuilds to degree 3 with CurveSegments control points, keeping end tangents;
                // Parallel.For returns only after every iteration ends, so the pipe loop below
                // sees filled slots.
                curves[i] = PrintPaths[i].Rebuild(CurveSegments, 3, true);

            });


            Parallel.For(0, curves.Length, i =>
            {
                // Radius radii[i] pairs with curve i; local blending and rail fitting are on, and
                // the document's distance and angle tolerances govern the fit.
                pipes[i] = Brep.CreatePipe(curves[i], radii[i], true, (PipeCapMode)cap, true, DocumentTolerance(), DocumentAngleTolerance());

            });


            DataTree<Brep> pipeTree = new DataTree<Brep>();

            //Get arrays and add to tree
            for (int i = 0; i < pipes.Length; i++)
            {
                // Filled sequentially so branch {i} holds all Breps from curve i in the order
                // CreatePipe returned them.
                GH_Path path = new GH_Path(i);

                for (int j = 0; j < pipes[i].Length; j++)
                {
                    pipeTree.Add(pipes[i][j], path);
                }
            }


            DA.SetDataTree(0, pipeTree);
            DA.SetDataList(1, curves);
        }

        /// <summary>
        /// Builds degree-1 interpolated curves through the vertices trimmed by SetTubes. First it
        /// counts how many leading paths are needed to reach EndIndex + 2 vertices. Then it
        /// re-walks those paths with a running counter and skips any that end up empty. PrintPaths
        /// must not be empty, since the first trimmed list is read unconditionally.
        /// </summary>
        List<Curve> SetCurvesList(List<Polyline> PrintPaths, int EndIndex)
        {

            List<List<Point3d>> newcurvenoEndIndex = SetTubes(PrintPaths, EndIndex, true);


            List<Curve> MyInterpolatedCrves = new List<Curve>();


            //Start and End of Curve
            List<double> newparams = new List<double>();
            newparams.Add(0);
            newparams.Add(1.0);

            //Count Offset
            int cntr = 0;
            // Example: trimmed counts 4 and 1 with EndIndex 3: interpolcount starts at 4, 5 > 4 so
            // cntr becomes 1 and interpolcount 5, the loop ends, and both paths are read below.
            int interpolcount = newcurvenoEndIndex[0].Count;



            //Get interpolated Index Count
            for (int j = 0; j < newcurvenoEndIndex.Count - 1; j++)
            {

                // Adds whole paths while the EndIndex + 2 vertices kept are beyond the running
                // vertex total, which sets how many paths the loop below reads.
                if (EndIndex + 2 > interpolcount)
                {
                    cntr += 1;
                    interpolcount += newcurvenoEndIndex[j + 1].Count;
                }
                else
                {
                    break;
                }

            }

            //Get Curves to End Index
            int y = 0;
            for (int i = 0; i < cntr + 1; i++)
            {


                List<Point3d> currentendidx = new List<Point3d>();

                for (int j = 0; j < newcurvenoEndIndex[i].Count; j++)
                {

                    // Same running limit as SetTubes, so across all paths at most EndIndex + 2
                    // points are collected.
                    if (y > EndIndex + 1)
                    {
                        break;
                    }


                    else
                    {
                        currentendidx.Add(newcurvenoEndIndex[i][j]);

                    }
                    y += 1;
                }

                if (currentendidx.Count == 0)
                {
                    continue;
                }


                //Create Curve to End Index
                MyInterpolatedCrves.Add(Curve.CreateInterpolatedCurve(currentendidx, 1));




            }

            return MyInterpolatedCrves;
        }

        /// <summary>
        /// Copies polyline vertices in order while one counter u runs across all polylines,
        /// stopping once u passes Endidx + 1, so at most Endidx + 2 vertices survive in total.
        /// Every polyline still gets an entry, empty once the limit is used up, so output indexes
        /// match input indexes. Example: Endidx 3 with polylines of 4 and 5 vertices keeps 4, then
        /// 1.
        /// </summary>
        List<List<Point3d>> SetTubes(List<Polyline> PrintPaths, int Endidx, bool rand = true)
        {

            List<List<Point3d>> newcurvenoEndIndex = new List<List<Point3d>>();
            int u = 0;

            for (int i = 0; i < PrintPaths.Count; i++)
            {
                List<Point3d> pathsegments = new List<Point3d>();

                for (int j = 0; j < PrintPaths[i].Count; j++)
                {
                    if (u > Endidx + 1)
                    {

                        break;
                    }
                    else
                    {
                        pathsegments.Add(PrintPaths[i][j]);

                    }

                    u += 1;
                }


                newcurvenoEndIndex.Add(pathsegments);
            }
            return newcurvenoEndIndex;
        }

        /// <summary>
        /// Applies the same running limit but gathers the kept vertices into a tree with branch {i}
        /// for polyline i; polylines reached after the limit add no points and so create no branch.
        /// </summary>
        DataTree<Point3d> SetTubes(List<Curve> printPaths, List<Polyline> PrintPaths, int idx)
        {

            DataTree<Point3d> segtobranch = new DataTree<Point3d>();

            int y = 0;


            for (int i = 0; i < PrintPaths.Count; i++)
            {
                GH_Path path = new GH_Path(i);

                for (int j = 0; j < PrintPaths[i].Count; j++)
                {
                    if (y > idx + 1)
                    {

                        break;
                    }
                    else
                    {
                        segtobranch.Add(PrintPaths[i][j], path);


                    }
                    y += 1;
                }
            }

            return segtobranch;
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
        /// Each component must have a unique Guid to identify it. 
        /// It is vital this Guid doesn't change otherwise old ghx files 
        /// that use the old ID will partially fail during loading.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("50e724b1-6302-4fa5-8fd5-d0b290915e97"); }
        }
    }
}
