/*
 * Grasshopper component that reads a path file through GCoder, outputs its curves and channel
 * numbers, and writes gcode only when asked. Each solve builds a fresh GCoder from the current
 * inputs, so only the static input fields outlast a solve.
 */
using System;
using System.Collections.Generic;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System.IO;

namespace GrasshopperProjects.Printing
{
    public class GCodePlugin : GH_Component
    {
        /// <summary>
        /// These fields are static, so all instances of this component share them. Each solve
        /// overwrites them from its inputs before use.
        /// </summary>
        private static string FileName;
        private static int DFeedRate;
        private static int MFeedRate;
        private static double DepositionScale;
        private static string ExportFileName;
        private static Boolean SaveFile;



        /// <summary>
        /// Initializes a new instance of the GCodePlugin class.
        /// </summary>
        public GCodePlugin()
          : base("GCodePlugin", "Nickname",
              "Description",
              "Category", "Subcategory")
        {


        }


        /// <summary>
        /// Only Path lacks a default. The others fall back to 600, 1000, 1, an empty name and
        /// false.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Path", "PathFile", "Path file location", GH_ParamAccess.item);
            pManager.AddIntegerParameter("DepositionFeedRate", "DFeedR", "DepositionFeedRate", GH_ParamAccess.item, 600);
            pManager.AddIntegerParameter("MoveFeedRate", "MFeedR", "MoveFeedRate", GH_ParamAccess.item, 1000);
            pManager.AddNumberParameter("DepositionScale", "DScale", "DepositionScale", GH_ParamAccess.item, 1);
            pManager.AddTextParameter("ExportFileName", "GFileName", "ExportFileName", GH_ParamAccess.item, "");
            pManager.AddBooleanParameter("SaveFile", "SaveFile", "SaveFile", GH_ParamAccess.item, false);
        }
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "Curves", "Curves", GH_ParamAccess.list);
            pManager.AddIntegerParameter("ChanelLists", "Chanels", "Material Chanel list", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Without a path nothing is read and the outputs stay unset.
            if (!DA.GetData(0, ref FileName)) return;
            DA.GetData(1, ref DFeedRate);
            DA.GetData(2, ref MFeedRate);
            DA.GetData(3, ref DepositionScale);
            DA.GetData(4, ref ExportFileName);
            DA.GetData(5, ref SaveFile);

            // An empty export name takes the path file's name with its extension swapped, so
            // paths.csv becomes paths.gcode.
            if (ExportFileName == "") ExportFileName = Path.ChangeExtension(FileName, ".gcode");

            GCoder gcoder = new GCoder(FileName, ExportFileName);
            gcoder.DepositionFeedRate = DFeedRate;
            gcoder.MoveFeedRate = MFeedRate;
            // Nozzle and filament diameters are not set here, so GCoder's own 0.4 and 1.75 apply.
            gcoder.DepositionScale = DepositionScale;
            
            // Reading must come before the export and before CurveList, since both work on the
            // loaded paths.
            gcoder.ReadPpaths();
            // With SaveFile false the gcode file is left alone, and only the outputs update.
            if (SaveFile) gcoder.ExportGcode();

            DA.SetDataList(0, gcoder.CurveList);
            DA.SetDataList(1, gcoder.ChanelList);
        }
        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                string UserName = System.Environment.UserName;
                // The icon is loaded from a file under the current user's profile; without it
                // there is no icon.
                string iconPath = @"C:\Users\" + UserName + @"\source\repos\GrasshopperProjects\GrasshopperProjects\print.png";
                return File.Exists(iconPath) ? (System.Drawing.Bitmap)(System.Drawing.Image.FromFile(iconPath)) : null;
            }
        }
        /// <summary>
        /// Grasshopper identifies this component by this GUID, so changing it breaks saved
        /// definitions that use it.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("549111F2-45C5-41DF-A2D4-D0293964F7F3"); }
        }
    }
}
