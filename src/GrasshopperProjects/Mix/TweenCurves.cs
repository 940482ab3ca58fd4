/*
 * Static helpers that build sets of Rhino curves by tweening between boundary curves made from
 * fixed points and arcs. Each model method sets m_TubeRadius and appends to the shared m_Curves,
 * which is never cleared, so results from successive calls accumulate. SetTweenModel2 passes each
 * row through TrimCrvs, which uses GetTrimmedT, and SetTorusModel finishes with SortCurves.
 * m_Curves must hold a list before any model method runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Extensions;

namespace GrasshopperProjects.Mix
{
    public class TweenCurves : GH_Component
    {
        /// <summary>
        /// Set to 0.5 by each model method. It is used as the Z height of the base curves, as the
        /// radius of the small arc, and as half of each X step between torus copies.
        /// </summary>
        static double m_TubeRadius;
        /// <summary>
        /// Static, so one list is shared by every instance of the component. Model methods append
        /// to it and SortCurves reorders it in place.
        /// </summary>
        static List<Curve> m_Curves;
        /// <summary>
        /// Initializes a new instance of the TweenCurves class.
        /// </summary>
        public TweenCurves()
          : base("TweenCurves", "Nickname",
              "Description",
              "Category", "Subcategory")
        {
        }



        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
        }

        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
        }

        /// <summary>
        /// This is the method that actually does the work.
        /// </summary>
        /// <param name="DA">The DA object can be used to retrieve data from input parameters and 
        /// to store data in output parameters.</param>
        protected override void SolveInstance(IGH_DataAccess DA)
        {
        }
        /// <summary>
        /// Builds two cubic curves in the X = 0 plane and two in the X = 20 plane, one near Z = 0.5
        /// and one near Z = 20 in each plane. Each pair is tweened into a column, then the i-th
        /// curves of the two columns are tweened across X to fill a grid.
        /// </summary>
        static void SetTweenModel1()
        {
            Curve[] tweenCrvs;
            List<Curve> rightCrvList = new List<Curve>();
            List<Curve> leftCrvList = new List<Curve>();
            m_TubeRadius = 0.5;

            List<Point3d> rt_pts = new List<Point3d>();
            List<Point3d> rb_pts = new List<Point3d>();
            List<Point3d> lt_pts = new List<Point3d>();
            List<Point3d> lb_pts = new List<Point3d>();

            rt_pts.Add(new Point3d(0, 0, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 5, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 10, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 15, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 20, m_TubeRadius));

            rb_pts.Add(new Point3d(0, 0, 18.5));
            rb_pts.Add(new Point3d(0, 5, 21.5));
            rb_pts.Add(new Point3d(0, 10, 19.5));
            rb_pts.Add(new Point3d(0, 15, 22.5));
            rb_pts.Add(new Point3d(0, 20, 20.5));

            lt_pts.Add(new Point3d(20, 0, m_TubeRadius));
            lt_pts.Add(new Point3d(20, 5, m_TubeRadius));
            lt_pts.Add(new Point3d(20, 10, m_TubeRadius));
            lt_pts.Add(new Point3d(20, 15, m_TubeRadius));
            lt_pts.Add(new Point3d(20, 20, m_TubeRadius));

            lb_pts.Add(new Point3d(20, 0, 20.5));
            lb_pts.Add(new Point3d(20, 5, 19.5));
            lb_pts.Add(new Point3d(20, 10, 18.5));
            lb_pts.Add(new Point3d(20, 15, 19.5));
            lb_pts.Add(new Point3d(20, 20, 20.5));



            Curve rtCrv = Curve.CreateInterpolatedCurve(rt_pts, 3);
            Curve rbCrv = Curve.CreateInterpolatedCurve(rb_pts, 3);
            Curve ltCrv = Curve.CreateInterpolatedCurve(lt_pts, 3);
            Curve lbCrv = Curve.CreateInterpolatedCurve(lb_pts, 3);
            Curve[] rightTweenCrvs = Curve.CreateTweenCurves(rtCrv, rbCrv, 19, 0.01); 
            Curve[] leftTweenCrvs = Curve.CreateTweenCurves(ltCrv, lbCrv, 19, 0.01);

            rightCrvList.Add(rtCrv);
            for (int i = 0; i < rightTweenCrvs.Length; i++)
            {
                rightCrvList.Add(rightTweenCrvs[i]);
            }
            rightCrvList.Add(rbCrv);

            leftCrvList.Add(ltCrv);
            for (int i = 0; i < leftTweenCrvs.Length; i++)
            {
                leftCrvList.Add(leftTweenCrvs[i]);
            }
            leftCrvList.Add(lbCrv);

            // Pairs rightCrvList[i] with leftCrvList[i], so the two lists must have the same
            // length. Each row is stored from the X = 0 curve to the X = 20 curve.
            for (int i = 0; i < rightCrvList.Count; i++)
            {
                tweenCrvs = Curve.CreateTweenCurves(rightCrvList[i], leftCrvList[i], 19, 0.01);
                m_Curves.Add(rightCrvList[i]);
                for (int j = 0; j < tweenCrvs.Length; j++)
                {
                    m_Curves.Add(tweenCrvs[j]);
                }
                m_Curves.Add(leftCrvList[i]);
            }
        }
        /// <summary>
        /// Makes two exchange-sort passes, first by GetMinX and then by GetMaxZ. The second pass
        /// swaps non-adjacent items, so curves with equal Z keep no guaranteed X order. Both
        /// helpers run again on every comparison.
        /// </summary>
        static void SortCurves()
        {
            double z1, z2, x1, x2;
            Curve temp;
            for (int i = 0; i < m_Curves.Count - 1; i++)
            {
                for (int j = i + 1; j < m_Curves.Count; j++)
                {
                    x1 = GetMinX(m_Curves[i]);
                    x2 = GetMinX(m_Curves[j]);

                    if (x1 > x2)
                    {
                        temp = m_Curves[i];
                        m_Curves[i] = m_Curves[j];
                        m_Curves[j] = temp;
                    }
                }
            }
            for (int i = 0; i < m_Curves.Count - 1; i++)
            {
                for (int j = i + 1; j < m_Curves.Count; j++)
                {
                    z1 = GetMaxZ(m_Curves[i]);
                    z2 = GetMaxZ(m_Curves[j]);

                    if (z1 > z2)
                    {
                        temp = m_Curves[i];
                        m_Curves[i] = m_Curves[j];
                        m_Curves[j] = temp;
                    }
                }
            }
        }
        /// <summary>
        /// Estimates the highest Z by sampling. It starts from the end point, then steps through
        /// the domain in twentieths and stops before Domain.Max - 0.01. On [0,1] it samples u = 0,
        /// 0.05, ..., 0.95 plus the end, so a peak between samples can be missed.
        /// </summary>
        static double GetMaxZ(Curve Crv)
        {
            double maxZ = Crv.PointAtEnd.Z;
            for (double u = Crv.Domain.Min; u < Crv.Domain.Max - 0.01; u += (Crv.Domain.Max - Crv.Domain.Min) / 20)
            {
                if (Crv.PointAt(u).Z > maxZ)
                    maxZ = Crv.PointAt(u).Z;
            }
            return maxZ;
        }
        /// <summary>
        /// Uses the same sampling as GetMaxZ but keeps the smallest X.
        /// </summary>
        static double GetMinX(Curve Crv)
        {
            double minX = Crv.PointAtEnd.X;
            for (double u = Crv.Domain.Min; u < Crv.Domain.Max - 0.01; u += (Crv.Domain.Max - Crv.Domain.Min) / 20)
            {
                if (Crv.PointAt(u).X < minX)
                    minX = Crv.PointAt(u).X;
            }
            return minX;
        }
        /// <summary>
        /// Builds three cubic curves that all start at the origin. rCrv runs along +Y and lbCrv
        /// along -X, both at Z = 0.5, and ltCrv is raised. Both low curves are tweened toward
        /// ltCrv. ltCrv stays out of both lists and is added once at the end.
        /// </summary>
        static void SetTweenModel2()
        {
            Curve[] tweenCrvs;
            Curve[] tween1Crvs, tween2Crvs;
            List<Curve> rCrvList = new List<Curve>();
            List<Curve> lCrvList = new List<Curve>();

            m_TubeRadius = 0.5;

            List<Point3d> rt_pts = new List<Point3d>();
            List<Point3d> lt_pts = new List<Point3d>();
            List<Point3d> lb_pts = new List<Point3d>();

            rt_pts.Add(new Point3d(0, 0, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 5, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 10, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 15, m_TubeRadius));
            rt_pts.Add(new Point3d(0, 20, m_TubeRadius));

            lt_pts.Add(new Point3d(0, 0, 17));
            lt_pts.Add(new Point3d(-3, 3, 17));
            lt_pts.Add(new Point3d(-5, 5, 20));
            lt_pts.Add(new Point3d(-8, 8, 17));
            lt_pts.Add(new Point3d(-10, 10, 16));

            lb_pts.Add(new Point3d(0, 0, m_TubeRadius));
            lb_pts.Add(new Point3d(-5, 0, m_TubeRadius));
            lb_pts.Add(new Point3d(-10, 0, m_TubeRadius));
            lb_pts.Add(new Point3d(-15, 0, m_TubeRadius));
            lb_pts.Add(new Point3d(-20, 0, m_TubeRadius));

            Curve rCrv = Curve.CreateInterpolatedCurve(rt_pts, 3);
            Curve ltCrv = Curve.CreateInterpolatedCurve(lt_pts, 3);
            Curve lbCrv = Curve.CreateInterpolatedCurve(lb_pts, 3);
            tween1Crvs = Curve.CreateTweenCurves(rCrv, ltCrv, 19, 0.01);
            tween2Crvs = Curve.CreateTweenCurves(lbCrv, ltCrv, 19, 0.01);

            rCrvList.Add(rCrv);
            for (int i = 0; i < tween1Crvs.Length; i++)
            {
                rCrvList.Add(tween1Crvs[i]);
            }

            lCrvList.Add(lbCrv);
            for (int i = 0; i < tween2Crvs.Length; i++)
            {
                lCrvList.Add(tween2Crvs[i]);
            }

            for (int i = 0; i < rCrvList.Count; i++)
            {
                // The number of in-between curves falls by one per row, so rows nearer ltCrv get
                // fewer curves. With 20 rows, row 0 asks for 20 and row 19 asks for 1.
                tweenCrvs = Curve.CreateTweenCurves(rCrvList[i], lCrvList[i], rCrvList.Count - i, 0.01);
                List<Curve> tCrvList = new List<Curve>();
                tCrvList.Add(rCrvList[i]);
                for (int j = 0; j < tweenCrvs.Length; j++)
                {
                    tCrvList.Add(tweenCrvs[j]);
                }
                tCrvList.Add(lCrvList[i]);

                tweenCrvs = TrimCrvs(tCrvList);
                for (int j = 0; j < tweenCrvs.Length; j++)
                {
                    m_Curves.Add(tweenCrvs[j]);
                }
            }
            m_Curves.Add(ltCrv);

            // Rotates every curve in m_Curves by -45 degrees about the Z axis through the origin,
            // including any curves added before this call.
            for (int i = 0; i < m_Curves.Count; i++)
            {
                m_Curves[i].Rotate(-Math.PI / 4, Vector3d.ZAxis, Point3d.Origin);
            }
        }
        /// <summary>
        /// Builds half-circle arcs in the X = 0 plane: arc1 with radius 0.5 and tweens toward arc2
        /// with radius 20.5, which is itself not added. Copies are laid out at X offsets of ±1 to
        /// ±8 before the list is sorted.
        /// </summary>
        static void SetTorusModel()
        {
            m_TubeRadius = 0.5;
            Curve[] tweenCrvs;
            int count;
            Curve dupCrv;
            Arc arc1 = new Arc(new Point3d(0, -m_TubeRadius, 0), new Point3d(0, 0, m_TubeRadius), new Point3d(0, m_TubeRadius, 0));
            Arc arc2 = new Arc(new Point3d(0, -20 - m_TubeRadius, 0), new Point3d(0, 0, 20 + m_TubeRadius), new Point3d(0, 20 + m_TubeRadius, 0));

            m_Curves.Add(arc1.ToNurbsCurve());
            tweenCrvs = Curve.CreateTweenCurves(arc1.ToNurbsCurve(), arc2.ToNurbsCurve(), 19, 0.01);
            for (int i = 0; i < tweenCrvs.Length; i++)
                m_Curves.Add(tweenCrvs[i]);

            // The count is taken before copying, so the loops read only entries present now. These
            // are arc1 and its tweens only when m_Curves started empty.
            count = m_Curves.Count;
            for (int i = 0; i < 8; i++)
            {
                // Step i copies the first count - i entries. With count 20, X = ±1 gets 20 copies
                // and X = ±8 gets 13.
                for (int j = 0; j < count - i; j++)
                {
                    dupCrv = m_Curves[j].DuplicateCurve();
                    dupCrv.Translate(m_TubeRadius * 2 * (i + 1), 0, 0);
                    m_Curves.Add(dupCrv);
                }

                for (int j = 0; j < count - i; j++)
                {
                    dupCrv = m_Curves[j].DuplicateCurve();
                    dupCrv.Translate(-m_TubeRadius * 2 * (i + 1), 0, 0);
                    m_Curves.Add(dupCrv);
                }
            }
            SortCurves();
        }
        /// <summary>
        /// Cuts each curve j so that it starts where it moves away from an earlier curve i. A
        /// return of -1 means that no sample went past 0.7, and j is kept whole. The input list
        /// itself is modified.
        /// </summary>
        static Curve[] TrimCrvs(List<Curve> CrvList)
        {
            double t = 0;
            for (int i = 0; i < CrvList.Count - 1; i++)
            {
                for (int j = i + 1; j < CrvList.Count; j++)
                {
                    t = GetTrimmedT(CrvList[i], CrvList[j]);
                    if (t != -1)
                    {
                        CrvList[j] = CrvList[j].Trim(t, CrvList[j].Domain.Max);
                        if (CrvList[j].GetLength() < 1)
                        {
                            // Curves left shorter than 1 are removed, and j steps back so that the
                            // curve sliding into slot j is still checked.
                            CrvList.RemoveAt(j);
                            j--;
                        }
                    }
                }
            }
            return CrvList.ToArray();
        }
        /// <summary>
        /// Walks Crv2 in ten equal steps from Domain.Min, not reaching Domain.Max. It returns the
        /// first Crv2 parameter whose point lies more than 0.7 from Crv1, so tOnCrv1 holds a Crv2
        /// parameter. On [0,10], a first hit at u = 3 makes TrimCrvs keep 3 to 10.
        /// </summary>
        static double GetTrimmedT(Curve Crv1, Curve Crv2)
        {
            double tOnCrv1 = -1;
            double t;
            Point3d spt;
            for (double u = Crv2.Domain.Min; u < Crv2.Domain.Max; u += (Crv2.Domain.Max - Crv2.Domain.Min) / 10)
            {
                spt = Crv2.PointAt(u);
                Crv1.ClosestPoint(spt, out t);
                Point3d c1pt = Crv1.PointAt(t);
                double dis = c1pt.DistanceTo(spt);

                if (dis > 0.7)
                {
                    tOnCrv1 = u;
                    break;
                }
            }
            return tOnCrv1;
        }
        /// <summary>
        /// Provides an Icon for the component.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;

        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid
        {
            // Grasshopper uses this ID to match saved definitions to the component.
            get { return new Guid("ddd508bd-f81d-4f24-b31b-69de29075561"); }
        }
    }
}
