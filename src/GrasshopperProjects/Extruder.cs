/*
 * Registers a Grasshopper component with no inputs or outputs and an empty SolveInstance. Its one
 * piece of logic, GetIndices, turns a running vertex counter over a list of polylines into a
 * polyline index and a vertex position within that polyline.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GrasshopperProjects
{
    public class Extruder : GH_Component
    {

        public Extruder()
          : base("Extruder", "Nickname",
            "Description",
            "Printing",
            "Simulation")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

        }

        /// <summary>
        /// Adds vertex counts until the counter falls below the running total. Example: polylines
        /// of 5 and 4 vertices with m_Counter 6 give index1 = 1 and index2 = 6 − (9 − 4) = 1. A
        /// counter at or past the total leaves both refs unchanged.
        /// </summary>
        private void GetIndices(List<Polyline> PrintPaths, int m_Counter, ref int index1, ref int index2)
        {
            int i;
            var count = 0;
            for (i = 0; i < PrintPaths.Count; i++)
            {
                count += PrintPaths[i].Count;
                if (m_Counter < count)
                {
                    index1 = i;
                    index2 = m_Counter - (count - PrintPaths[i].Count);
                    return;
                }
            }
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
            // This GUID identifies the component type in saved definitions and must stay constant.
            get { return new Guid("988db5d1-f321-4a1f-aa57-e6a4527a6675"); }
        }
    }
}
