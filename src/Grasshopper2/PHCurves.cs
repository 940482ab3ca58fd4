using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Grasshopper2
{
    public class PHCurves : GH_Component
    {
        static double m_u0, m_u1, m_v0, m_v1;
        static Curve m_Crv;
        static List<Line> m_CntrlPolygon;
        static List<string> m_OutText;
        static List<Line> m_Hodograph;
        /// <summary>
        /// Each implementation of GH_Component must provide a public 
        /// constructor without any arguments.
        /// Category represents the Tab in which the component will appear, 
        /// Subcategory the panel. If you use non-existing tab or panel names, 
        /// new tabs/panels will automatically be created.
        /// </summary>
        public PHCurves()
          : base("PHCurves", "PHCurves", "PHCurves", "Category", "PHCurves")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("u0", "u0", "u0", GH_ParamAccess.item);
            pManager.AddNumberParameter("u1", "u1", "u1", GH_ParamAccess.item);
            pManager.AddNumberParameter("v0", "v0", "v0", GH_ParamAccess.item);
            pManager.AddNumberParameter("v1", "v1", "v1", GH_ParamAccess.item);
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Crv", "Crv", "Crv", GH_ParamAccess.item);
            pManager.AddLineParameter("CPolygon", "CPolygon", "CPolygon", GH_ParamAccess.list);
            pManager.AddTextParameter("OutText", "OutText", "OutText", GH_ParamAccess.list);
            pManager.AddLineParameter("Hodograph", "Hodograph", "Hodograph", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref m_u0);
            DA.GetData(1, ref m_u1);
            DA.GetData(2, ref m_v0);
            DA.GetData(3, ref m_v1);

            // Skip solving when u0*v1 - u1*v0 or the squared gap between (u0,v0) and (u1,v1) is
            // below 0.01. In either case the hodograph collapses toward a line or a point, and no
            // outputs are set for this run.
            if (Math.Abs(m_u0 * m_v1 - m_u1 * m_v0) < 0.01 ||
                Math.Abs((m_u1 - m_u0) * (m_u1 - m_u0) + (m_v1 - m_v0) * (m_v1 - m_v0)) < 0.01)
                return;

            var p0 = Point3d.Origin;
            // Each leg is one third of the hodograph control point w_k, formed as the complex
            // square of (u,v). For example (u0,v0)=(1,0) gives w0=(1,0), so p1=(1/3,0,0).
            var p1 = p0 + (1.0 / 3.0) * new Point3d(m_u0 * m_u0 - m_v0 * m_v0, 2 * m_u0 * m_v0, 0);
            // The middle hodograph point is the complex product (u0+iv0)(u1+iv1), so it is the
            // geometric mean of the two end squares.
            var p2 = p1 + (1.0 / 3.0) * new Point3d(m_u0 * m_u1 - m_v0 * m_v1, m_u0 * m_v1 + m_u1 * m_v0, 0);
            var p3 = p2 + (1.0 / 3.0) * new Point3d(m_u1 * m_u1 - m_v1 * m_v1, 2 * m_u1 * m_v1, 0);

            List<Point3d> cntrlPts = new List<Point3d>();
            cntrlPts.Add(p0);
            cntrlPts.Add(p1);
            cntrlPts.Add(p2);
            cntrlPts.Add(p3);
            // Four control points at degree 3 give a single Bezier span whose control polygon is
            // p0..p3.
            m_Crv = Curve.CreateControlPointCurve(cntrlPts, 3);

            m_CntrlPolygon = new List<Line>();
            m_CntrlPolygon.Add(new Line(p0, p1));
            m_CntrlPolygon.Add(new Line(p1, p2));
            m_CntrlPolygon.Add(new Line(p2, p3));

            m_OutText = new List<string>();
            m_OutText.Add("L0 = " + p0.DistanceTo(p1).ToString("0.00") + " \n");
            m_OutText.Add("L1 = " + p1.DistanceTo(p2).ToString("0.00") + " \n");
            m_OutText.Add("L2 = " + p2.DistanceTo(p3).ToString("0.00") + " \n");
            // This line prints L1 next to sqrt(L0*L2). Since |w1|=|w0|^(1/2)|w2|^(1/2), the two
            // numbers should agree.
            m_OutText.Add(p1.DistanceTo(p2).ToString("0.00") + " = " +
                Math.Sqrt(p0.DistanceTo(p1) * p2.DistanceTo(p3)).ToString("0.00") + " \n");

            m_Hodograph = new List<Line>();
            // Tangent lines are sampled every 0.05 in parameter, which assumes a domain of the
            // form [0,1]. The end tangent is appended after the loop because the strict < skips
            // Domain.Max.
            for (double u = m_Crv.Domain.Min; u < m_Crv.Domain.Max; u += 0.05)
                m_Hodograph.Add(new Line(m_Crv.PointAt(u), m_Crv.PointAt(u) + m_Crv.DerivativeAt(u, 1)[1]));
            m_Hodograph.Add(new Line(m_Crv.PointAtEnd, m_Crv.PointAtEnd + m_Crv.DerivativeAt(m_Crv.Domain.Max, 1)[1]));

            DA.SetData(0, m_Crv);
            DA.SetDataList(1, m_CntrlPolygon);
            DA.SetDataList(2, m_OutText);
            DA.SetDataList(3, m_Hodograph);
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
            get { return new Guid("978e7d29-fa81-4cf1-9f36-919e4dfe0d3d"); }
        }
    }
}
