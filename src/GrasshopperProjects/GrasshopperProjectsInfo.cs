/*
 * Registers the assembly with Grasshopper under a fixed Id and name, with no icon, description or
 * author details; Grasshopper identifies the plugin by this Id.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace GrasshopperProjects
{
    public class GrasshopperProjectsInfo : GH_AssemblyInfo
    {
        public override string Name => "GrasshopperProjects";
        public override System.Drawing.Bitmap Icon => null;
        public override string Description => "";

        public override Guid Id => new Guid("817d5c38-09ef-4718-9851-d8510816e311");

        public override string AuthorName => "";
        public override string AuthorContact => "";
    }
}
