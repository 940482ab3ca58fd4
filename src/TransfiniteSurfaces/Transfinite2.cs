/*
 * Grasshopper component that builds a bilinearly blended Coons patch from four boundary curves
 * given as point lists. Each list is interpolated into a curve whose degree is one less than its
 * point count, reparameterized, and sampled on a (Res+1) by (Res+1) grid. At each grid point, the
 * lofts between the opposite curve pairs are added and the bilinear blend of the four corners is
 * subtracted. A NURBS surface is then fitted through the results.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino;
using System.Drawing;
using Extensions;

namespace TransfiniteSurfaces
{
    public class Transfinite2 : GH_Component
    {

       
        public Transfinite2() : base("Transfinite surfaces", "TransfiniteS", "Patch Surfaces", "Category", "Subcategory")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Point P1", "P1", "Point of P1 curve", GH_ParamAccess.list);
            pManager.AddPointParameter("Point P2", "P2", "Point of P2 curve", GH_ParamAccess.list);
            pManager.AddPointParameter("Point Q1", "Q1", "Point of Q1 curve", GH_ParamAccess.list);
            pManager.AddPointParameter("Point Q2", "Q2", "Point of Q2 curve", GH_ParamAccess.list);

            pManager.AddIntegerParameter("Surface Resolution", "Res", "Point of Q2 curve", GH_ParamAccess.item);
            pManager[0].Optional = true;
            pManager[1].Optional = true;
            pManager[2].Optional = true;
            pManager[3].Optional = true;
            pManager[4].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("Surface", "S", "", GH_ParamAccess.list);
            pManager.AddCurveParameter("Curves", "C", "", GH_ParamAccess.list);
            pManager.AddPointParameter("Point Cloud", "M1", "", GH_ParamAccess.list);
            pManager.AddPointParameter("Point Cloud", "M2", "", GH_ParamAccess.list);
            pManager.AddPointParameter("Point Cloud", "M3", "", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            int Resolution = 100;


            // Each list holds four sample points before the inputs are read. Their corners
            // coincide as the patch needs: P1 and P2 start at the origin, Q2 starts where P1 ends,
            // P2 ends where Q1 starts, and Q2 ends where Q1 ends.
            List<Point3d> P1 = new List<Point3d> { new Point3d(0, 0, 0), new Point3d(0, 2, 3), new Point3d(0, 5, -2), new Point3d(0, 10, 0) };
            List<Point3d> Q1 = new List<Point3d>() { new Point3d(10, 0, 0), new Point3d(10, 1, -2), new Point3d(10, 4, 3), new Point3d(10, 10, 0) };
            List<Point3d> P2 = new List<Point3d>() { new Point3d(0, 0, 0), new Point3d(2, 0, -1), new Point3d(5, 0, -3), new Point3d(10, 0, 0) };
            List<Point3d> Q2 = new List<Point3d>() { new Point3d(0, 10, 0), new Point3d(3, 10, 2), new Point3d(4, 10, -3), new Point3d(10, 10, 0) };

            DA.GetDataList(0, P1);
            DA.GetDataList(1, Q1);
            DA.GetDataList(2, P2);
            DA.GetDataList(3, Q2);
            DA.GetData(4, ref Resolution);


            // The degree is Count - 1, so four points give a cubic curve.
            var p1 = Curve.CreateInterpolatedCurve(P1, P1.Count - 1);
            var q1 = Curve.CreateInterpolatedCurve(Q1, Q1.Count - 1);
            var p2 = Curve.CreateInterpolatedCurve(P2, P2.Count - 1);
            var q2 = Curve.CreateInterpolatedCurve(Q2, Q2.Count - 1);

            // The loops below evaluate the curves at parameters from 0 to 1, so each curve's
            // domain is expected to span exactly that range.
            p1.Reparameterize();
            q1.Reparameterize();
            p2.Reparameterize();
            q2.Reparameterize();

            List<Curve> curves = new List<Curve>() { p1, q1, p2, q2 };


            double y = 0;
            double z = 0;



            //for transfinite

            List<Point3d> Points = new List<Point3d>();
            List<Point3d> Points2 = new List<Point3d>();
            List<Point3d> Points3 = new List<Point3d>();
            List<Point3d> Points5 = new List<Point3d>();



            // V1 and V2 are the ends of p1, and V4 and V3 the ends of q1, matching the weights
            // (1-y)(1-z), z(1-y), (1-z)y and zy in bilinearc.
            var V1 = p1.PointAtStart;
            var V2 = p1.PointAtEnd;
            var V3 = q1.PointAtEnd;
            var V4 = q1.PointAtStart;



            // i drives y, which blends between p1 and q1 and is the parameter on p2 and q2; z1
            // drives z the other way. Example: Res 4 and i 1 give y 0.25, and Res 100 gives 101 by
            // 101, or 10201, points.
            for (int i = 0; i < Resolution + 1; i++)
            {
                for (int z1 = 0; z1 < Resolution + 1; z1++)
                {


                    y = i / (double)Resolution;
                    z = z1 / (double)Resolution;

                    var hBc = (1 - y) * p1.PointAt(z) + y * q1.PointAt(z);
                    var VhBC = (1 - z) * p2.PointAt(y) + z * q2.PointAt(y);
                    var bilinearc = (1 - y) * (1 - z) * V1 + z * (1 - y) * V2 + (1 - z) * y * V4 + z * y * V3;

                    // This is the sum of the two lofts minus the corner blend. On the edge y = 0
                    // it reduces to p1(z) when p2 starts at V1 and q2 starts at V2, so the patch
                    // reproduces each boundary curve whose corners match.
                    var transFinite1 = new Point3d(hBc.X + VhBC.X - bilinearc.X, hBc.Y + VhBC.Y - bilinearc.Y, hBc.Z + VhBC.Z - bilinearc.Z);



                    Points.Add(hBc);
                    Points2.Add(VhBC);
                    Points3.Add(bilinearc);
                    Points5.Add(transFinite1);


                }

            }


            List<NurbsSurface> Srfs = new List<NurbsSurface>();
            // Surface is fitted through transFinite1 (Points5), the grid with the bilinear
            // correction, which is also returned on M3. The point count must equal (Res+1)^2,
            // which the nested loops guarantee.
            var transfiniteSrf = NurbsSurface.CreateThroughPoints(Points5, Resolution + 1, Resolution + 1, 3, 3, false, false);


            Srfs.Add(transfiniteSrf);


            DA.SetDataList(0, Srfs);
            DA.SetDataList(1, curves);
            // M1 holds the loft between p1 and q1, and M2 the loft between p2 and q2.
            DA.SetDataList(2, Points);
            DA.SetDataList(3, Points2);
            DA.SetDataList(4, Points5);


        }


        protected override System.Drawing.Bitmap Icon => null;

        public override Guid ComponentGuid => new Guid("4d8bb527-0569-4a48-88ee-1855059f3528");
    }
}
