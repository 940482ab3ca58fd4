/*
 * Projects a list of 3D points onto their first two principal components and outputs the
 * projections as points in the XY plane. Each point becomes a row of X, Y and Z. The analysis
 * learns from the rows centred without whitening, and Transform then maps every row to two
 * coordinates.
 */
using Accord.Statistics.Analysis;

using Grasshopper;
using Grasshopper.Kernel;

using Rhino.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;

namespace GrasshopperProjects
{
    public class PCA : GH_Component
    {
        public PCA() : base("PCA", "Nickname", "Description","Category", "Subcategory") 
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddPointParameter("Vertex", "V", "", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {

            pManager.AddPointParameter("Vertex", "V", "", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Point3d> listarray = new List<Point3d>();
            List<double[]> array = new List<double[]>();
            DA.GetDataList(0, listarray);

            foreach (var item in listarray)
            {

                array.Add(new double[] { item.X, item.Y, item.Z });

            }

            double[][] samples = array.ToArray();

            // Method and whitening are given in the constructor and set again on the properties
            // just below; both say centre only, with no scaling to unit variance.
            PrincipalComponentAnalysis pca = new PrincipalComponentAnalysis(Accord.Statistics.Analysis.PrincipalComponentMethod.Center, false, 0);

            pca.Method = Accord.Statistics.Analysis.PrincipalComponentMethod.Center;
            pca.Whiten = false;
            // Learn the PCA
            pca.Learn(samples);

            // - data transformed onto two principal components:
            pca.NumberOfOutputs = 2;

            // With NumberOfOutputs at 2, each returned row holds the scores on the two strongest
            // components, one row per input point in input order.
            var z = pca.Transform(samples);

            List<Point3d> points = new List<Point3d>();

            for (int i = 0; i < z.Length; i++)
            {

                // Z is fixed at 0 so the projected points lie flat in the world XY plane.
                points.Add(new Point3d(z[i][0], z[i][1], 0));

            }

            DA.SetDataList(0, points);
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
            get { return new Guid("41e9ada4-cd34-4c5d-99db-cbfeb25505f2"); }
        }
    }
}
