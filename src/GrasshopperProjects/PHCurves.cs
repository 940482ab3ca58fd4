/*
 * Builds a planar Pythagorean-hodograph cubic from two complex numbers w0 = u0 + i·v0 and w1 = u1
 * + i·v1. It outputs the curve, its control polygon, leg-length text and sampled derivative
 * vectors. SolveInstance reads the four numbers, rejects near-degenerate pairs and forms the
 * control points from w0², w0·w1 and w1², then derives the other outputs from that curve. Results
 * are kept in static fields, so every instance of the component shares and overwrites the same
 * storage.
 */
using Grasshopper.Kernel;

using Rhino.Geometry;

using System;
using System.Collections.Generic;

namespace GrasshopperProjects
{
    public class PHCurves : GH_Component
    {
        private static double m_u0;
        private static double m_u1;
        private static double m_v0;
        private static double m_v1;

        private static Curve m_Crv = null;

        private static List<Line> m_CntrlPolygon = null;

        private static List<string> m_OutText = null;

        private static List<Line> m_Hodograph = null;

        public PHCurves() : base("PHCurves", "PHCurves", "PHCurves",
              "Category", "PHCurves")
        { }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("u0", "u0", "u0", GH_ParamAccess.item);
            pManager.AddNumberParameter("u1", "u1", "u1", GH_ParamAccess.item);
            pManager.AddNumberParameter("v0", "v0", "v0", GH_ParamAccess.item);
            pManager.AddNumberParameter("v1", "v1", "v1", GH_ParamAccess.item);
        }


        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Crv", "Crv", "Crv", GH_ParamAccess.item);
            pManager.AddLineParameter("CPolygon", "CPolygon", "CPolygon", GH_ParamAccess.list);
            pManager.AddTextParameter("OutText", "OutText", "OutText", GH_ParamAccess.list);
            pManager.AddLineParameter("Hodograph", "Hodograph", "Hodograph", GH_ParamAccess.list);
        }

        // This is the method that actually does the work.
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            const int order = 3;
            const double oneThird = 0.3333333333333333333333333;

            const double dt = 0.05;

            DA.GetData(0, ref m_u0);
            DA.GetData(1, ref m_u1);
            DA.GetData(2, ref m_v0);
            DA.GetData(3, ref m_v1);
            // Sets no outputs when w0 and w1 are nearly parallel (cross product under 0.01) or
            // nearly equal (squared distance under 0.01); either case pushes all three legs toward
            // one direction.
            if (Math.Abs(m_u0 * m_v1 - m_u1 * m_v0) < 0.01 ||
                Math.Abs((m_u1 - m_u0) * (m_u1 - m_u0) + (m_v1 - m_v0) * (m_v1 - m_v0)) < 0.01)
            {
                return;
            }
            Point3d p0 = Point3d.Origin;
            // Each leg is one third of a complex product: w0² = (u0² − v0², 2·u0·v0), then w0·w1,
            // then w1². Example: u0 = 1, v0 = 0, u1 = 0, v1 = 1 gives p1 = (0.33, 0), p2 = (0.33,
            // 0.33), p3 = (0, 0.33).
            Point3d p1 = p0 + oneThird * new Point3d(m_u0 * m_u0 - m_v0 * m_v0, 2 * m_u0 * m_v0, 0);
            Point3d p2 = p1 + oneThird * new Point3d(m_u0 * m_u1 - m_v0 * m_v1, m_u0 * m_v1 + m_u1 * m_v0, 0);
            Point3d p3 = p2 + oneThird * new Point3d(m_u1 * m_u1 - m_v1 * m_v1, 2 * m_u1 * m_v1, 0);

            List<Point3d> c = new List<Point3d>();
            c.Add(p0);
            c.Add(p1);
            c.Add(p2);
            c.Add(p3);

            // Four control points at degree 3 give a single cubic Bezier span.
            m_Crv = Curve.CreateControlPointCurve(c, order);

            m_CntrlPolygon = new List<Line>();
            m_CntrlPolygon.Add(new Line(p0, p1));
            m_CntrlPolygon.Add(new Line(p1, p2));
            m_CntrlPolygon.Add(new Line(p2, p3));


            m_OutText = new List<string>();
            m_OutText.Add("L0 = " + p0.DistanceTo(p1).ToString("0.00") + " \n");
            m_OutText.Add("L1 = " + p1.DistanceTo(p2).ToString("0.00") + " \n");
            m_OutText.Add("L2 = " + p2.DistanceTo(p3).ToString("0.00") + " \n");
            // For a Pythagorean-hodograph cubic the middle leg equals the geometric mean of the
            // outer legs, so both numbers on this line should match; in the example all three legs
            // are 0.33.
            m_OutText.Add(p1.DistanceTo(p2).ToString("0.00") + " = " + Math.Sqrt(p0.DistanceTo(p1) * p2.DistanceTo(p3)).ToString("0.00") + " \n");

            m_Hodograph = new List<Line>();
            // Samples every 0.05 of the parameter domain and draws the first derivative from each
            // curve point; index 1 of the DerivativeAt result holds that first derivative.
            for (double u = m_Crv.Domain.Min; u < m_Crv.Domain.Max; u += dt)
                m_Hodograph.Add(new Line(m_Crv.PointAt(u), m_Crv.PointAt(u) + m_Crv.DerivativeAt(u, 1)[1]));


            // The loop stops before Domain.Max, so the end tangent is added here.
            m_Hodograph.Add(new Line(m_Crv.PointAtEnd, m_Crv.PointAtEnd + m_Crv.DerivativeAt(m_Crv.Domain.Max, 1)[1]));

            DA.SetData(0, m_Crv);
            DA.SetDataList(1, m_CntrlPolygon);
            DA.SetDataList(2, m_OutText);
            DA.SetDataList(3, m_Hodograph);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                //Return a 24x24 pixel bitmap to represent this GH_Component.
                return null;
            }
        }

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("10D59E27-3452-4212-A41F-4F58FE0A6A9A"); }
        }
    }
}
