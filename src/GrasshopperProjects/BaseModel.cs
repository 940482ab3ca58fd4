/*
 * Builds a fixed solid base Brep for a printing simulation, choosing the shape from an integer
 * input. SolveInstance stores the input in a static field, and SetBase dispatches on it to one
 * private builder. Each builder writes the shared static m_Base, and an axis curve into
 * m_CenterCrv, and SolveInstance then outputs m_Base. Because the fields are static, every
 * instance of the component shares them. An index outside 1–8 leaves m_Base as the previous solve
 * built it, or null before any build. Builders make capped cylinders, pipes swept along
 * interpolated curves, or Boolean unions of such parts, all with a 0.01 tolerance.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace GrasshopperProjects
{
    public class BaseModel : GH_Component
    {
        /// <summary>
        /// Registers the component's name, nickname and description, and places it in the Printing
        /// tab under the Simulation panel.
        /// </summary>
        public BaseModel()
          : base("BaseModel", "Base",
            "Printing Core Base",
            "Printing",
            "Simulation")
        {
        }

        // m_BaseIndex
        // 1: pipe_4
        // 2: branch
        // 3: plate_cylinder
        // 4: spherical_joint
        // 5: bearing_1
        // 6: bearing_2
        // 7: fandisk
        // 8: fandisk2

        private static int m_BaseIndex;
        /// <summary>
        /// Axis of the selected part, interpolated through points starting at the origin; every
        /// builder sets it together with m_Base.
        /// </summary>
        private static Curve m_CenterCrv;
        /// <summary>
        /// Last built solid; being static, it survives between solves and is shared by all
        /// instances.
        /// </summary>
        private static Brep m_Base;

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            // One integer per solve; 1–8 select a part, and 7 and 8 give the same part.
            pManager.AddIntegerParameter("BaseIndex", "BaseIndex", "BaseIndex", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Base", "Base", "Base", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Writes straight into the static field, so if no value is read the previous index
            // stays in force.
            DA.GetData(0, ref m_BaseIndex);

            SetBase();

            // Outputs m_Base even when SetBase matched no case, so an unmatched index repeats the
            // last part.
            DA.SetData(0, m_Base);
        }

        /// <summary>
        /// Works only on the static fields, so it can run without an instance, but m_BaseIndex must
        /// be set first.
        /// </summary>
        public static void SetBase()
        {
            // Any value not listed, including 0 and negatives, calls no builder and leaves m_Base
            // unchanged.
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
        /// BEARING - 베어링
        /// </summary>
        private static void SetBearing1()
        {
            // Four points on the z axis from 0 to 100 give a degree-3 axis as long as the cylinder
            // is high.
            var centerPts = new List<Point3d>();
            centerPts.Add(new Point3d(0, 0, 0));
            centerPts.Add(new Point3d(0, 0, 30));
            centerPts.Add(new Point3d(0, 0, 60));
            centerPts.Add(new Point3d(0, 0, 100));
            m_CenterCrv = Curve.CreateInterpolatedCurve(centerPts, 3);

            // Radius-2 circle on the XY plane at the origin, extruded 100 along +Z; ToBrep(true,
            // true) caps both ends.
            var OutCircle = new Circle(new Point3d(0, 0, 0), 2);
            var OutCylinder = new Cylinder(OutCircle, 100);
            m_Base = OutCylinder.ToBrep(true, true);
        }

        private static void SetBearing2()
        {
            // Same layout as SetBearing1, with the axis and cylinder 116 high.
            var centerPts = new List<Point3d>();
            centerPts.Add(new Point3d(0, 0, 0));
            centerPts.Add(new Point3d(0, 0, 40));
            centerPts.Add(new Point3d(0, 0, 80));
            centerPts.Add(new Point3d(0, 0, 116));
            m_CenterCrv = Curve.CreateInterpolatedCurve(centerPts, 3);

            var OutCircle = new Circle(new Point3d(0, 0, 0), 2);
            var OutCylinder = new Cylinder(OutCircle, 116);
            m_Base = OutCylinder.ToBrep(true, true);
        }

        private static void SetFandisk()
        {
            // Radius-5 cylinder, with the axis and height both 32.
            var centerPts = new List<Point3d>();
            centerPts.Add(new Point3d(0, 0, 0));
            centerPts.Add(new Point3d(0, 0, 10));
            centerPts.Add(new Point3d(0, 0, 20));
            centerPts.Add(new Point3d(0, 0, 32));
            m_CenterCrv = Curve.CreateInterpolatedCurve(centerPts, 3);

            var outerCircle = new Circle(new Point3d(0, 0, 0), 5);
            var outerCylinder = new Cylinder(outerCircle, 32);
            m_Base = outerCylinder.ToBrep(true, true);
        }

        private static void SetPipe4()
        {
            var centerPts = new List<Point3d>();
            var divDomain = new List<double>();
            var disRadii = new List<double>();
            var radii = new List<double>();
            Brep[] surfs;
            var turnovers = new List<Brep>();

            // The points rise straight to z = 40, then bend in the XZ plane toward (20, 0, 65);
            // degree-3 interpolation smooths the bend.
            centerPts.Add(new Point3d(0, 0, 0));
            centerPts.Add(new Point3d(0, 0, 10));
            centerPts.Add(new Point3d(0, 0, 20));
            centerPts.Add(new Point3d(0, 0, 30));
            centerPts.Add(new Point3d(0, 0, 40));
            centerPts.Add(new Point3d(6.2080, 0, 50));
            centerPts.Add(new Point3d(20, 0, 65));
            m_CenterCrv = Curve.CreateInterpolatedCurve(centerPts, 3);

            // divDomain gives the rail parameters where radii apply, and disRadii sets 5 at both,
            // so the pipe radius is a constant 5.
            divDomain.Add(0);
            divDomain.Add(1);
            disRadii.Add(5);
            disRadii.Add(5);
            radii.Add(20);
            radii.Add(20);

            // Flat caps, no local blending, no rail fitting, 0.01 distance and angle tolerance;
            // only the first returned Brep is kept.
            surfs = Brep.CreatePipe(m_CenterCrv, divDomain, disRadii, false, PipeCapMode.Flat, false, 0.01, 0.01);
            m_Base = surfs[0];
            // Fills any planar openings left at the pipe ends.
            m_Base.CapPlanarHoles(0.01);
        }

        /// <summary>
        /// Branch = Y-join 2개
        /// </summary>
        private static void SetBranch()
        {
            var centerPts = new List<Point3d>();
            var additionalCtsPts = new List<Point3d>();
            var divDomain = new List<double>();
            var difRadii = new List<double>();
            var radii = new List<double>();
            Brep[] surfs;
            var brpTurnovers = new List<Brep>();

            // Trunk: six points leaning toward −X as z rises to 150, interpolated at degree 5.
            centerPts.Add(new Point3d(0, 0, 0));
            centerPts.Add(new Point3d(-5, 0, 30));
            centerPts.Add(new Point3d(-10, 0, 60));
            centerPts.Add(new Point3d(-25, 0, 100));
            centerPts.Add(new Point3d(-45, 0, 120));
            centerPts.Add(new Point3d(-80, 0, 150));
            m_CenterCrv = Curve.CreateInterpolatedCurve(centerPts, 5);

            // radii (20) is the trunk radius and difRadii (10) the side-pipe radius, each constant
            // over rail parameters 0 and 1.
            divDomain.Add(0);
            divDomain.Add(1);
            difRadii.Add(10);
            difRadii.Add(10);
            radii.Add(20);
            radii.Add(20);

            surfs = Brep.CreatePipe(m_CenterCrv, divDomain, radii, false, PipeCapMode.Flat, false, 0.01, 0.01);
            // MergeBreps gathers the pipe pieces into one Brep so the trunk enters the union as a
            // single body.
            var m_CenterBrp = Brep.MergeBreps(surfs, 0.01);

            // Side pipe from (−13, 0, 50) curving toward +X to (50, 0, 150), forming the second
            // arm of the Y with the trunk.
            additionalCtsPts.Add(new Point3d(-13, 0, 50));
            additionalCtsPts.Add(new Point3d(-5, 0, 100));
            additionalCtsPts.Add(new Point3d(20, 0, 130));
            additionalCtsPts.Add(new Point3d(50, 0, 150));
            var additionalCts = Curve.CreateInterpolatedCurve(additionalCtsPts, 3);

            surfs = Brep.CreatePipe(additionalCts, divDomain, difRadii, false, PipeCapMode.Flat, false, 0.01, 0.01);
            var additionalBrp = Brep.MergeBreps(surfs, 0.01);

            brpTurnovers.Add(m_CenterBrp);
            brpTurnovers.Add(additionalBrp);
            // Union at 0.01 tolerance fuses trunk and side pipe, and MergeBreps gathers the result
            // into the single m_Base.
            surfs = Brep.CreateBooleanUnion(brpTurnovers, 0.01);
            m_Base = Brep.MergeBreps(surfs, 0.01);
        }

        private static void SetSphericalJoint()
        {
            var centerPts = new List<Point3d>();
            centerPts.Add(new Point3d(0, 0, 0));
            centerPts.Add(new Point3d(0, 0, 40));
            centerPts.Add(new Point3d(0, 0, 80));
            // The last axis point and the cylinder height share the value 108.278, so the axis
            // ends at the top cap.
            centerPts.Add(new Point3d(0, 0, 108.278));
            m_CenterCrv = Curve.CreateInterpolatedCurve(centerPts, 3);

            var outerCircle = new Circle(new Point3d(0, 0, 0), 2);
            var outerCylinder = new Cylinder(outerCircle, 108.278);
            m_Base = outerCylinder.ToBrep(true, true);
        }

        private static void SetPlateCylinder()
        {
            var centerPts = new List<Point3d>();
            var boundaries = new List<Brep>();

            Circle outerCircle1, outerCircle2;
            // Upright radius-10 cylinder at the origin, 100 high.
            outerCircle1 = new Circle(new Point3d(0, 0, 0), 10);

            centerPts.Add(new Point3d(0, 0, 0));
            centerPts.Add(new Point3d(0, 0, 30));
            centerPts.Add(new Point3d(0, 0, 60));
            centerPts.Add(new Point3d(0, 0, 100));
            m_CenterCrv = Curve.CreateInterpolatedCurve(centerPts, 3);

            var outerCylinder1 = new Cylinder(outerCircle1, 100);
            Brep b1 = outerCylinder1.ToBrep(true, true);

            outerCircle2 = new Circle(new Point3d(0, 0, 0), 20);
            Brep b2;
            Brep[] b3;
            Brep[] b4;
            var testBox = new Box();

            // Box spans x −50..200, y −50..50 and z −10..0, a plate 10 thick whose top face lies
            // on the XY plane where both cylinders stand.
            Plane temPlane = Plane.WorldXY;
            Interval interval1 = new Interval(-50, 200);
            Interval interval2 = new Interval(-50, 50);
            Interval interval3 = new Interval(-10, 0);
            testBox = new Box(temPlane, interval1, interval2, interval3);
            b2 = testBox.ToBrep();

            // Radius-20 cylinder 30 high, moved to x = 150 so it stands on the plate apart from
            // the first cylinder.
            var outerCylinder2 = new Cylinder(outerCircle2, 30);
            b3 = new Brep[1];
            b3[0] = outerCylinder2.ToBrep(true, true);
            b3[0].Translate(150, 0, 0);
            boundaries.Add(b1);
            boundaries.Add(b2);
            boundaries.Add(b3[0]);

            // The union of the tall cylinder, the plate and the short cylinder is merged into one
            // Brep.
            b4 = Brep.CreateBooleanUnion(boundaries, 0.01);
            m_Base = Brep.MergeBreps(b4, 0.01);
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                // Returning null supplies no custom icon.
                return null;
            }
        }

        public override Guid ComponentGuid
        {
            // This GUID identifies the component type in saved definitions and must stay constant.
            get { return new Guid("b6df601b-8889-4931-b789-cf9b7f8757ea"); }
        }
    }
}
