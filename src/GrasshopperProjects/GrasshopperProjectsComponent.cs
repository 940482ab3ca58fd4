/*
 * Reads a comma-separated print-path file, groups its points into polylines, and turns each
 * point's two angles into rotation transforms for Grasshopper outputs. SolveInstance runs the
 * steps in a fixed order: it stores the input path, then calls SetBase, ReadPrintpaths and
 * Transformations. Transformations must come after ReadPrintpaths because it reads the angle lists
 * that ReadPrintpaths fills. All state lives in static fields, so every instance of the component
 * shares and overwrites the same paths, angles and base geometry. The Set* methods each build a
 * base solid and a centre curve from hard-coded points, chosen by m_BaseIndex.
 */
using System;
using System.Collections.Generic;

using Grasshopper.Kernel;
using Rhino.Geometry;
using System.IO;
using System.Globalization;
using System.Linq;
using Point3d = Rhino.Geometry.Point3d;
using System.Runtime.InteropServices;

using Accord;
using Accord.Math;
using System.Windows.Forms;
using System.Drawing;
using System.Threading.Tasks;

namespace GrasshopperProjects
{
    /// <summary>
    /// Grasshopper component listed under the Printing &gt; Simulation tab; saved definitions find
    /// it through ComponentGuid.
    /// </summary>
    public class GrasshopperProjectsComponent : GH_Component
    {
        static Brep m_Extruder;
        /// <summary>
        /// Solid built by whichever Set* method SetBase picks; when no case matches it keeps its
        /// previous value, which starts as null.
        /// </summary>
        static Brep m_Base;        


        static List<Polyline> m_PrintPaths;
        /// <summary>
        /// Radius column of every point line in file order, so it has one entry per point, unlike
        /// m_CurveRadii.
        /// </summary>
        static List<double> m_Radii;
        /// <summary>
        /// One radius per path: the radius of the last point line read before that path's PpathEnd,
        /// or -1.0 if no point line came before it.
        /// </summary>
        static List<double> m_CurveRadii;


        /// <summary>
        /// Total count of point lines across all paths, equal to the counts of m_Phis and m_Thetas.
        /// </summary>
        static int m_EndIndex;
        /// <summary>
        /// Per-point angles in file order across all paths; Transformations uses phi as the
        /// rotation about X and theta as the rotation about Z.
        /// </summary>
        static List<double> m_Phis;
        static List<double> m_Thetas;


        /// <summary>
        /// Never assigned, so it stays 0 and SetBase builds no base.
        /// </summary>
        static int m_BaseIndex;
        

        /// <summary>
        /// Interpolated centre curve, set by the Set* methods together with m_Base.
        /// </summary>
        static Curve m_CenterCrv;


        /// <summary>
        /// File path copied from input 0 and read by ReadPrintpaths.
        /// </summary>
        static string m_dataPath = "";


        public GrasshopperProjectsComponent()
          : base("5AxisAMSim", "5AxisAMSim",
              "5AxisAMSim",
              "Printing", "Simulation")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Path", "P", "Data location", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Printpaths", "Printpaths", "Printpaths", GH_ParamAccess.list);
            pManager.AddNumberParameter("CurveRadii", "CurveRadii", "CurveRadii", GH_ParamAccess.list);
            pManager.AddIntegerParameter("EndIndex", "EndIndex", "EndIndex", GH_ParamAccess.item);
            pManager.AddTransformParameter("Phis", "Phis", "Phis", GH_ParamAccess.list);
            pManager.AddTransformParameter("Thetas", "Thetas", "Thetas", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<Transform> xform1 = new List<Transform>();
            List<Transform> xform2 = new List<Transform>();


            // If the input has no data, GetData returns false and m_dataPath keeps its previous
            // value, which may still be the initial empty string.
            DA.GetData(0, ref m_dataPath);

            SetBase();
            ReadPrintpaths();
            // ReadPrintpaths must run first, since Transformations reads the m_Phis and m_Thetas
            // it rebuilds.
            Transformations(m_Phis, m_Thetas, ref xform1, ref xform2);


            // Output order matches RegisterOutputParams; the Phis and Thetas outputs carry
            // transforms, not the raw angles.
            DA.SetDataList(0, m_PrintPaths);
            DA.SetDataList(1, m_CurveRadii);
            DA.SetData(2, m_EndIndex);
            DA.SetDataList(3, xform1);
            DA.SetDataList(4, xform2);
        }

        protected override System.Drawing.Bitmap Icon => null;


        public static void SetBase()
        {

            // Indices 7 and 8 both give the fandisk base; any other value, including the default
            // 0, leaves m_Base and m_CenterCrv unchanged.
            if (m_BaseIndex == 1)
                SetPipe4();
            else if (m_BaseIndex == 2)
                SetBranch();
            else if (m_BaseIndex == 3)
                SetPlateCylinder();
            else if (m_BaseIndex == 4)
                SetSphericalJoint();
            else if (m_BaseIndex == 5)
                SetBearing1();
            else if (m_BaseIndex == 6)
                SetBearing2();
            else if (m_BaseIndex == 7 || m_BaseIndex == 8)
                SetFandisk();
        }



        /// <summary>
        /// 프린트 경로 읽기
        /// </summary>
        public static void ReadPrintpaths()
        {
            // Every list is recreated on each call, so results never accumulate across solves.
            m_PrintPaths = new List<Polyline>();
            m_Radii = new List<double>();
            m_CurveRadii = new List<double>();


            m_Phis = new List<double>();
            m_Thetas = new List<double>();

            var newPath = new Polyline();

            string dataPath = m_dataPath;
            

            
            Point3d pt = new Point3d();
            // currentCRadius carries over between paths, so a path with no point lines repeats the
            // previous path's radius.
            double phi, theta, currentCRadius = -1.0;
            m_EndIndex = 0;
            string[] datas2;

            var totalData = System.IO.File.ReadAllText(dataPath);
            // Lines end in "\n" or "\r\n".
            var datas1 = totalData.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            foreach (var dataIndex1 in datas1)
            {
                // A point line has six fields: x, y, z, phi, theta, radius. For example,
                // "1.5,2,3,0.1,0.2,4" gives the point (1.5,2,3), phi 0.1, theta 0.2 and radius 4.
                datas2 = dataIndex1.Split(new string[] { "," }, StringSplitOptions.None);

                // Blank lines are skipped, including the empty entry that follows a trailing
                // newline.
                if (datas2[0].CompareTo("") == 0)
                {
                }
                else if (datas2[0].CompareTo("PpathEnd") == 0 || datas2[0].CompareTo("PpathEnd\r") == 0)
                {
                    // A marker closes the current polyline; the "PpathEnd\r" form also accepts a
                    // carriage return left on the line.
                    m_CurveRadii.Add(currentCRadius);
                    m_PrintPaths.Add(newPath);
                    newPath = new Polyline();
                }
                else
                {

                    // InvariantCulture makes '.' the decimal separator whatever the machine
                    // locale; a line with fewer than six fields, or a non-numeric field, throws
                    // out of SolveInstance.
                    pt = new Point3d(Convert.ToDouble(datas2[0], CultureInfo.InvariantCulture), Convert.ToDouble(datas2[1], CultureInfo.InvariantCulture), Convert.ToDouble(datas2[2], CultureInfo.InvariantCulture));
                    phi = Convert.ToDouble(datas2[3], CultureInfo.InvariantCulture);
                    theta = Convert.ToDouble(datas2[4], CultureInfo.InvariantCulture);
                    currentCRadius = Convert.ToDouble(datas2[5], CultureInfo.InvariantCulture);


                    // A path reaches m_PrintPaths only when its PpathEnd line is read, but its
                    // angles are recorded as each point is read.
                    newPath.Add(pt);

                    m_Phis.Add(phi);
                    m_Thetas.Add(theta);

                    m_Radii.Add(currentCRadius);
                    m_EndIndex++;

                }
            }



        }


        /// <summary>
        /// 이하 베이스들 생성 함수들
        /// </summary>
        private static void SetBearing1()
        {
            List<Point3d> ptList = new List<Point3d>();
            ptList.Add(new Point3d(0, 0, 0));
            ptList.Add(new Point3d(0, 0, 30));
            ptList.Add(new Point3d(0, 0, 60));
            ptList.Add(new Point3d(0, 0, 100));

            // Degree-3 curve through four points on the Z axis, spanning the 100-unit height of
            // the cylinder below.
            m_CenterCrv = Curve.CreateInterpolatedCurve(ptList, 3);

            Circle cir1 = new Circle(new Point3d(0, 0, 0), 2);
            Cylinder cylinder = new Cylinder(cir1, 100);
            // ToBrep(true, true) caps both ends, giving a closed radius-2 solid that stands on the
            // XY plane.
            m_Base = cylinder.ToBrep(true, true);
        }
        private static void SetBearing2()
        {
            List<Point3d> ptList = new List<Point3d>();
            ptList.Add(new Point3d(0, 0, 0));
            ptList.Add(new Point3d(0, 0, 40));
            ptList.Add(new Point3d(0, 0, 80));
            ptList.Add(new Point3d(0, 0, 116));

            // Centre curve runs up the Z axis to z=116, matching the cylinder height.
            m_CenterCrv = Curve.CreateInterpolatedCurve(ptList, 3);

            Circle cir2 = new Circle(new Point3d(0, 0, 0), 2);
            Cylinder cylinder = new Cylinder(cir2, 116);
            m_Base = cylinder.ToBrep(true, true);

        }

        private static void SetFandisk()
        {

            List<Point3d> ptList = new List<Point3d>();
            ptList.Add(new Point3d(0, 0, 0));
            ptList.Add(new Point3d(0, 0, 10));
            ptList.Add(new Point3d(0, 0, 20));
            ptList.Add(new Point3d(0, 0, 32));

            m_CenterCrv = Curve.CreateInterpolatedCurve(ptList, 3);


            // Radius-5 capped cylinder of height 32, matching the top point of the centre curve.
            Circle cir3 = new Circle(new Point3d(0, 0, 0), 5);
            Cylinder cylinder = new Cylinder(cir3, 32);
            m_Base = cylinder.ToBrep(true, true);


        }


        private static void SetPipe4()
        {
            List<Point3d> ptList = new List<Point3d>();
            List<double> divDomain = new List<double>();
            List<double> radii = new List<double>();

            List<double> pipeRadius = new List<double>();
            Brep[] tubeArray;
            List<Brep> breps = new List<Brep>();




            ptList.Add(new Point3d(0, 0, 0));
            ptList.Add(new Point3d(0, 0, 10));
            ptList.Add(new Point3d(0, 0, 20));
            ptList.Add(new Point3d(0, 0, 30));
            ptList.Add(new Point3d(0, 0, 40));
            ptList.Add(new Point3d(6.208, 0, 50));
            ptList.Add(new Point3d(20, 0, 65));



            // Runs straight up the Z axis to z=40, then bends towards +X to end at (20,0,65).
            m_CenterCrv = Curve.CreateInterpolatedCurve(ptList, 3);

            divDomain.Add(0.0); divDomain.Add(1.0);
            pipeRadius.Add(5.0); pipeRadius.Add(5.0);
            radii.Add(20.0); radii.Add(20.0);





            // Both listed radii are 5, with flat end caps and tolerances of 0.01.
            tubeArray = Brep.CreatePipe(m_CenterCrv, divDomain, pipeRadius, false, PipeCapMode.Flat, false, 0.01, 0.01);


            // Only the first brep returned by CreatePipe is kept; CapPlanarHoles then closes any
            // planar openings left in it.
            m_Base = tubeArray[0];
            m_Base.CapPlanarHoles(0.01);

        }

        private static void SetBranch()
        {
            List<Point3d> ptList = new List<Point3d>();
            List<Point3d> ptList2 = new List<Point3d>();
            List<double> divDomain = new List<double>();
            List<double> branchRadii = new List<double>();
            List<double> trunkRadii = new List<double>();

            Brep[] tubeArray;
            List<Brep> breps = new List<Brep>();





            ptList.Add(new Point3d(0, 0, 0));
            ptList.Add(new Point3d(-5, 0, 30));
            ptList.Add(new Point3d(-10, 0, 60));
            ptList.Add(new Point3d(-25, 0, 100));
            ptList.Add(new Point3d(-45, 0, 120));
            ptList.Add(new Point3d(-80, 0, 150));

            // Six points with degree 5 give a single-span trunk curve leaning towards -X.
            m_CenterCrv = Curve.CreateInterpolatedCurve(ptList, 5);






            divDomain.Add(0.0); divDomain.Add(1.0);
            trunkRadii.Add(20.0); trunkRadii.Add(20.0);
            branchRadii.Add(10.0); branchRadii.Add(10.0);




            ptList2.Add(new Point3d(-13, 0, 50));
            ptList2.Add(new Point3d(-5, 0, 100));
            ptList2.Add(new Point3d(20, 0, 130));
            ptList2.Add(new Point3d(50, 0, 150));


            // The trunk has radius 20 and the branch radius 10; each pipe's pieces are merged
            // before the union.
            tubeArray = Brep.CreatePipe(m_CenterCrv, divDomain, trunkRadii, false, PipeCapMode.Flat, false, 0.01, 0.01);
            Brep combined = Brep.MergeBreps(tubeArray, 0.01);





            Curve crv2 = Curve.CreateInterpolatedCurve(ptList2, 3);
            tubeArray = Brep.CreatePipe(crv2, divDomain, branchRadii, false, PipeCapMode.Flat, false, 0.01, 0.01);
            Brep combined2 = Brep.MergeBreps(tubeArray, 0.01);

            breps.Add(combined);
            breps.Add(combined2);
            // The boolean union fuses the branch into the trunk where they overlap, and the
            // resulting pieces are merged into one brep.
            tubeArray = Brep.CreateBooleanUnion(breps, 0.01);
            m_Base = Brep.MergeBreps(tubeArray, 0.01);

        }

        private static void SetSphericalJoint()
        {

            List<Point3d> ptList = new List<Point3d>();
            ptList.Add(new Point3d(0, 0, 0));
            ptList.Add(new Point3d(0, 0, 40));
            ptList.Add(new Point3d(0, 0, 80));
            ptList.Add(new Point3d(0, 0, 108.278));

            m_CenterCrv = Curve.CreateInterpolatedCurve(ptList, 3);


            Circle cir3 = new Circle(new Point3d(0, 0, 0), 2);
            Cylinder cylinder = new Cylinder(cir3, 108.278);
            m_Base = cylinder.ToBrep(true, true);


        }

        private static void SetPlateCylinder()
        {
            Circle circle;
            List<Point3d> ptList = new List<Point3d>();
            List<Brep> breps = new List<Brep>();
            Brep[] tubeArray;



            circle = new Circle(new Point3d(0, 0, 0), 10);
            ptList.Add(new Point3d(0, 0, 0));
            ptList.Add(new Point3d(0, 0, 30));
            ptList.Add(new Point3d(0, 0, 60));
            ptList.Add(new Point3d(0, 0, 100));

            m_CenterCrv = Curve.CreateInterpolatedCurve(ptList, 3);


            // Central post with radius 10 and height 100, starting at the origin.
            Cylinder cylinder = new Cylinder(circle, 100);
            Brep c4 = cylinder.ToBrep(true, true);

            circle = new Circle(new Point3d(0, 0, 0), 20);
            Plane p = Plane.WorldXY;
            Interval x = new Interval(-50, 200);
            Interval y = new Interval(-50, 50);
            Interval z = new Interval(-10, 0);

            // Plate 250 by 100 by 10 lying just below the XY plane, so its top face is at z=0,
            // where the post starts.
            Box box = new Box(p, x, y, z);
            Brep c0 = box.ToBrep();
            cylinder = new Cylinder(circle, 30);
            Brep c1 = cylinder.ToBrep(true, true);

            // Second cylinder, radius 20 and height 30, moved to x=150 so it stands on the plate
            // away from the post.
            c1.Translate(150, 0, 0);


            breps.Add(c4);
            breps.Add(c0);
            breps.Add(c1);
            tubeArray = Brep.CreateBooleanUnion(breps, 0.01);
            m_Base = Brep.MergeBreps(tubeArray, 0.01);

        }

        private static void ReversePrintPaths()
        {
            //프린트 경로 역순 정리
            Point3d ptStart, ptEnd1, ptEnd2;
            // From the second path on, a path is reversed when its last point is closer than its
            // first to the previous path's last point, so paths chain end to start. Paths are
            // handled in order because a reversal changes what the next path is compared with.
            for (int i = 1; i < m_PrintPaths.Count; i++)
            {
                ptStart = m_PrintPaths[i - 1][m_PrintPaths[i - 1].Count - 1];
                ptEnd1 = m_PrintPaths[i][0];
                ptEnd2 = m_PrintPaths[i][m_PrintPaths[i].Count - 1];

                if (ptStart.DistanceTo(ptEnd2) < ptStart.DistanceTo(ptEnd1))
                    m_PrintPaths[i].Reverse();

            }
        }


        private static void Transformations(List<double> Phi, List<double> Theta, ref List<Transform> xform1, ref List<Transform> xform2)
        {
            // Both arrays are sized from the angle lists, and the loop runs to Phi.Count;
            // ReadPrintpaths adds to both lists together, so the counts match.
            Transform[] R1 = new Transform[Phi.Count];
            Transform[] R2 = new Transform[Theta.Count];


            // Each iteration writes only its own index, so the parallel loop needs no locking and
            // the output order still follows the file.
            Parallel.For(0, Phi.Count, i =>
            {
                // Transform.Rotation takes radians; for example, phi 1.5708 rotates about the
                // world X axis through the origin by about 90 degrees.
                R1[i] = Transform.Rotation(Phi[i], Vector3d.XAxis, Point3d.Origin);
                R2[i] = Transform.Rotation(Theta[i], Vector3d.ZAxis, Point3d.Origin);

            });

            // New lists replace the caller's empty lists through the ref parameters.
            xform1 = new List<Transform>(R1);
            xform2 = new List<Transform>(R2);
        }


        public override Guid ComponentGuid
        {
            // Grasshopper uses this fixed id to find the component in saved definitions, so
            // changing it breaks existing files.
            get { return new Guid("af14321f-595c-48be-ba59-3313e30558b2"); }
        }
    }
}
