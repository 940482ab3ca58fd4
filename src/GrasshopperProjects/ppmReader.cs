using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
namespace GrasshopperProjects
{
    public class ppmReader : GH_Component
    {
        /// <summary>
        /// Initializes a new instance of the ppmReader class.
        /// </summary>
        public ppmReader()
          : base("ppmReader", "Nickname",
              "Description",
              "Category", "Subcategory")
        {
        }

        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Text", "T", "", GH_ParamAccess.list);

        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddPointParameter("ClourList", "Clr", "", GH_ParamAccess.list);
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object is used to retrieve from inputs and store in outputs.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<string> Colors = new List<string>();
            DA.GetDataList<string>(0, Colors);

            List<Point3d> m_colors = new List<Point3d>();
            // Each text item holds whitespace-separated values taken three at a time as one color
            // point.
            foreach (string text in Colors)
            {
                // split 255 255 254 255 255 252 ... to {255, 255, 254 ... 252}
                List<string> pixelstrs = text.Split(new char[0], StringSplitOptions.RemoveEmptyEntries).ToList();


                // {255, 255, 254 ... 252} to {255, 255, 254 ... 252}
                List<double> pixels = new List<double>();
                // Runs of whitespace, leading or trailing, leave no empty tokens.
                for (int i = 0; i < pixelstrs.Count; i++)
                {
                    pixels.Add(Double.Parse(pixelstrs[i]));
                }


                List<Point3d> pts = new List<Point3d>();
                // Values left over after the last whole triple are not read.
                for (int k = 0; k < (pixels.Count / 3); k++)
                {
                    pts.Add(new Point3d(pixels[k * 3], pixels[(k * 3) + 1], pixels[(k * 3) + 2]));
                }
                m_colors.AddRange(pts);

            }


            DA.SetDataList(0, m_colors);


        }

        /// <summary>
        /// Provides an Icon for the component.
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
            get { return new Guid("355274F9-982A-4D2B-ABA7-269F8A5C684C"); }
        }
    }
}
