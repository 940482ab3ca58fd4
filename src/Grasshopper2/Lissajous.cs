/*
 * Grasshopper component that samples a closed 3D Lissajous-type curve and returns the samples as
 * points. Each coordinate is the cosine of its loop count times t plus its phase. SolveInstance
 * reads all seven inputs into static fields, which every instance of the component shares and
 * which each solve overwrites. It then builds the point list and writes the three outputs.
 */
using System;
using System.Collections.Generic;
using Rhino.Geometry;
using Grasshopper.Kernel;


// Based on Lissajous 3D Curve https://rechneronline.de/function-graphs/

namespace Grasshopper2
{
    public class Lissajous : GH_Component
    {
        // Data
        private static int m_nX;    // Anzahl of the loops in X direction
        private static int m_nY;    // Anzahl of the loops in Y direction
        private static int m_nZ;    // Anzahl of the loops in Z direction

        /// <summary>
        /// Added straight into the cosine argument without conversion, so they are taken as
        /// radians.
        /// </summary>
        private static double m_PhiX; //Phase of X in radians 
        private static double m_PhiY; //Phase of Y in radians 
        private static double m_PhiZ; //Phase of Z in radians 

        private static List<Brep> m_Tubes;
        private static double m_TubeRadius;
        private static List<string> m_OutText;
        private static List<Point3d> m_Pts;


        /// <summary>
        /// The base arguments are the name, nickname, description, category and subcategory, in
        /// that order.
        /// </summary>
        public Lissajous()
          : base("Lissajous", "Lissajous", "Lissajous", "Category", "Lissajous")
        {
           
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // SolveInstance reads the inputs by index, and indices 0 to 6 follow this registration
            // order.
            pManager.AddIntegerParameter("nX", "nX", "nX", GH_ParamAccess.item);
            pManager.AddIntegerParameter("nY", "nY", "nY", GH_ParamAccess.item);
            pManager.AddIntegerParameter("nZ", "nZ", "nZ", GH_ParamAccess.item);
            pManager.AddNumberParameter("PhiX", "PhiX", "PhiX", GH_ParamAccess.item);
            pManager.AddNumberParameter("PhiY",     "PhiY",     "PhiY",     GH_ParamAccess.item);
            pManager.AddNumberParameter("PhiZ",     "PhiZ",    "PhiZ",     GH_ParamAccess.item);
            pManager.AddNumberParameter("TubeRadius", "TubeRadius", "TubeRadius", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            // Outputs 0, 1 and 2 follow this order and match the SetDataList indices in
            // SolveInstance.
            pManager.AddBrepParameter("Tubes", "Tubes", "Tubes", GH_ParamAccess.list);
            pManager.AddTextParameter("OutText", "OutText", "OutText", GH_ParamAccess.list);
            pManager.AddPointParameter("CriticalPts", "CriticalPts", "CriticalPts", GH_ParamAccess.list);
        }
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref m_nX);
            DA.GetData(1, ref m_nY);
            DA.GetData(2, ref m_nZ);

            DA.GetData(3, ref m_PhiX);
            DA.GetData(4, ref m_PhiY);
            DA.GetData(5, ref m_PhiZ);

            DA.GetData(6, ref m_TubeRadius);

            double x = 0.0;
            double y = 0.0;
            double z = 0.0;

            List<Point3d> points = new List<Point3d>();
            m_Tubes = new List<Brep>();


            // t steps by 0.01 from 0. The extra 0.001 lets the bound pass 2π, so about 629 samples
            // (t = 0 to 6.28) are taken and the last lies next to the first.
            for (double t = 0.0; t < Math.PI * 2 + 0.001; t += 0.01)
            {
                x = Math.Cos(m_nX * t + m_PhiX);
                y = Math.Cos(m_nY * t + m_PhiY);
                z = Math.Cos(m_nZ * t + m_PhiZ);
                // The cosines lie in [-1, 1], so adding 1 plus the tube radius lifts z into
                // [radius, 2 + radius]. For example, radius 0.2 and a cosine of -1 give z = 0.2.
                points.Add(new Point3d(x,y,z+1+m_TubeRadius));
            }

            m_OutText = new List<string>();
            m_Pts = new List<Point3d>();

            // Tubes and OutText receive the lists created in this method, and no items are added
            // to them here; the sampled points go to CriticalPts.
            DA.SetDataList(0, m_Tubes);
            DA.SetDataList(1, m_OutText);           
            DA.SetDataList(2, points);                        
        }

        /// <summary>
        /// Degrees to radians, e.g. 180 gives π.
        /// </summary>
        public static double ToRad(double angle)
        {
            return (Math.PI / 180.0) * angle;
        }

        /// <summary>
        /// Radians to degrees, e.g. π gives 180.
        /// </summary>
        public static double ToDeg(double angle)
        {
            return (180.0 / Math.PI) * angle;
        }




        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // No icon bitmap is supplied.
                return null;
            }
        }
        public override Guid ComponentGuid
        {
            // Grasshopper identifies this component type by this constant id, so it has to stay
            // unchanged.
            get { return new Guid("667fcd13-1531-47f9-8f28-39ece2d53f9b"); }
        }
    }
}
