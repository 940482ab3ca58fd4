/*
 * Builds a random 14-point control net, derives 49 weighted-average points arranged as seven rows
 * of seven, and outputs four bicubic NURBS surfaces built from that grid, plus line segments
 * drawing the net and the grid. The work passes through static lists. InitData replaces them,
 * SetT0Net adds a net and its edge lines, and then SetBBcoeffs and SetT0Surface run for each net,
 * appending grid lines and surfaces. SolveInstance calls them in that order and hands the three
 * lists to outputs 0 to 2, so InitData has to run first or earlier results pile up. Because the
 * lists are static, every instance of the component in a process shares them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Grasshopper2
{
    /// <summary>
    /// Grasshopper component with no inputs. Its geometry lives in static fields, and the net, line
    /// and surface lists are replaced at the start of each solve.
    /// </summary>
    public class T0 : GH_Component
    {
        public static List<Point3d> m_BBS;
        /// <summary>
        /// Surfaces for each net, appended in the order s1 to s4 by SetT0Surface.
        /// </summary>
        public static List<NurbsSurface> m_T0Surfaces;
        /// <summary>
        /// Segments joining neighbouring net points, appended by SetT0Lines in net order.
        /// </summary>
        public static List<Line> m_T0Lines;
        /// <summary>
        /// Segments joining neighbouring points of each 49-point grid, appended by SetBBLines: rows
        /// first, then columns.
        /// </summary>
        public static List<Line> m_BBLines;
        /// <summary>
        /// Each inner list is one net of 14 points in rows of 4, 4, 3 and 3, at indices 0-3, 4-7,
        /// 8-10 and 11-13. Every index-based method below depends on this layout.
        /// </summary>
        public static List< List<Point3d>> m_T0Nets;
        /// <summary>
        /// Arguments are name, nickname, description, category and subcategory in the order
        /// GH_Component takes them.
        /// </summary>
        public T0()
          : base("T0", "T0",
              "T0",
              "Category", "T0")
        { }

        /// <summary>
        /// No inputs are registered, so nothing is read from DA and each solve makes a fresh random
        /// net.
        /// </summary>
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            return;
        }
       
        /// <summary>
        /// SolveInstance addresses these outputs by index, so their order here must match indices
        /// 0, 1 and 2 there.
        /// </summary>
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddSurfaceParameter("T0Surface", "T0Surface", "T0Surface", GH_ParamAccess.list);
            pManager.AddLineParameter("T0Lines", "T0Lines", "T0Lines", GH_ParamAccess.list);
            pManager.AddLineParameter("BBLines", "BBLines", "BBLines", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {

            // Must come first; otherwise each solve would append to the surfaces and lines of the
            // previous solve.
            InitData();


            

            // Puts one random net into m_T0Nets and adds its edges before the loop reads the list.
            SetT0Net();
            // One net normally gives four surfaces, 21 edge lines and 84 grid lines.
            foreach (var T0Net in m_T0Nets)
            {
                // Computes this net's grid and appends its lines to m_BBLines; the returned points
                // feed the surfaces.
                List<Point3d> BBs = SetBBcoeffs(T0Net);
                SetT0Surface(BBs);
            }
            DA.SetDataList(0, m_T0Surfaces);
            DA.SetDataList(1, m_T0Lines);
            DA.SetDataList(2, m_BBLines);
            
        }
       
        
       /// <summary>
       /// Assigns new empty lists rather than clearing the old ones, so a list handed out earlier
       /// keeps its contents.
       /// </summary>
       static void InitData()
        {
            m_T0Nets = new List<List<Point3d>>();
            m_T0Lines = new List<Line>();
            m_BBLines = new List<Line>();
            m_T0Surfaces = new List<NurbsSurface>();

        }

        /// <summary>
        /// Fixes each point's x and y and draws its height at random. The two upper rows have three
        /// points each, shifted half a unit so each sits between two points of the row below.
        /// </summary>
        static void SetT0Net()
        {

            // Created without a seed, so the heights differ between solves; each z lies in [0, 1).
            Random rand = new Random();
            List<Point3d> T0ControlNet = new List<Point3d>();
            /////////////////////////////step 1 : T0 control net 만든다///////////////////////////////
            T0ControlNet.Add(new Point3d(0.0, 0.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(1.0, 0.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(2.0, 0.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(3.0, 0.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(0.0, 1.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(1.0, 1.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(2.0, 1.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(3.0, 1.0, rand.NextDouble()));
            // Rows at y = 2 and y = 3 hold points at x = 0.5, 1.5 and 2.5, giving indices 8-10 and
            // 11-13.
            T0ControlNet.Add(new Point3d(0.5, 2.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(1.5, 2.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(2.5, 2.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(0.5, 3.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(1.5, 3.0, rand.NextDouble()));
            T0ControlNet.Add(new Point3d(2.5, 3.0, rand.NextDouble()));
            // The net is stored before its edges are drawn, and SolveInstance reads it back from
            // m_T0Nets.
            m_T0Nets.Add(T0ControlNet);
            SetT0Lines(T0ControlNet);



        }

        static void ReadT0Nets()
        {
            
            string input_string = System.IO.File.ReadAllText(@"D://Models//T0//T0Nets.csv");
            string[] lines = input_string.Split(new string[] { "\r", "\n" }, StringSplitOptions.None);
            List<Point3d> T0Net = new List<Point3d>();
            for (int i = 0; i < lines.Length; i++)
            {
                string[] xyz = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                if (xyz[0].CompareTo("") == 0)
                {
                    continue;
                }
                else if (xyz[0].CompareTo("End") == 0)
                {
                    m_T0Nets.Add(T0Net);
                    T0Net = new List<Point3d>();
                }
                else
                {
                    Point3d p = new Point3d(Convert.ToDouble(xyz[0]), Convert.ToDouble(xyz[1]), Convert.ToDouble(xyz[2]));
                    T0Net.Add(p);
                }

                

            }
            for (int i = 0; i < m_T0Nets.Count; i++)
                SetT0Lines(m_T0Nets[i]);

        }
        /// <summary>
        /// Needs at least 14 points in the SetT0Net layout; a shorter list throws
        /// ArgumentOutOfRangeException at the first missing index.
        /// </summary>
        static void SetT0Lines(List<Point3d> T0Net)
        {


            ////////////////////////// step 2 : draw edges////////////////////////////
            m_T0Lines.Add(new Line(T0Net[0], T0Net[1]));
            m_T0Lines.Add(new Line(T0Net[1], T0Net[2]));
            m_T0Lines.Add(new Line(T0Net[2], T0Net[3]));

            m_T0Lines.Add(new Line(T0Net[4], T0Net[5]));
            m_T0Lines.Add(new Line(T0Net[5], T0Net[6]));
            m_T0Lines.Add(new Line(T0Net[6], T0Net[7]));

            m_T0Lines.Add(new Line(T0Net[8], T0Net[9]));
            m_T0Lines.Add(new Line(T0Net[9], T0Net[10]));

            m_T0Lines.Add(new Line(T0Net[11], T0Net[12]));
            m_T0Lines.Add(new Line(T0Net[12], T0Net[13]));


            // Each point of row 0 joins the point above it in row 1.
            m_T0Lines.Add(new Line(T0Net[0], T0Net[4]));
            m_T0Lines.Add(new Line(T0Net[1], T0Net[5]));
            m_T0Lines.Add(new Line(T0Net[2], T0Net[6]));
            m_T0Lines.Add(new Line(T0Net[3], T0Net[7]));

            // Row 1 has four points and row 2 has three, so points 4 and 7 join 8 and 10, while
            // the middle points 5 and 6 both join 9 at (1.5, 2).
            m_T0Lines.Add(new Line(T0Net[4], T0Net[8]));
            m_T0Lines.Add(new Line(T0Net[5], T0Net[9]));
            m_T0Lines.Add(new Line(T0Net[6], T0Net[9]));
            m_T0Lines.Add(new Line(T0Net[7], T0Net[10]));

            // Rows 2 and 3 are equally long, so each point joins the one directly above it.
            m_T0Lines.Add(new Line(T0Net[8], T0Net[11]));

            m_T0Lines.Add(new Line(T0Net[9], T0Net[12]));
            m_T0Lines.Add(new Line(T0Net[10], T0Net[13]));
        }
        /// <summary>
        /// Indices 0-27 form seven rows of four, with row r at 4r to 4r+3. Indices 28-48 form seven
        /// rows of three, with row r at 28+3r to 30+3r. Row r of the 7×7 grid therefore reads 4r to
        /// 4r+3 and then 28+3r to 30+3r. Column 3 and row 3 are where the four surfaces meet.
        /// </summary>
        static List<Point3d> SetBBcoeffs(List<Point3d> T0Net)
        {

            // Every slot starts at the origin and is overwritten below. Later averages read
            // earlier results, so the order of statements matters.
            List<Point3d> BBS = new List<Point3d>();
            for (int i = 0; i < 49; i++)
                BBS.Add(Point3d.Origin);

            /////////////////////step 3 : BB coefs///////////////////////////////
            BBS[0] = (T0Net[0] + T0Net[4] + T0Net[1] + T0Net[5]) / 4;
            // In each formula the weights sum to the divisor, here 1+5+1+5 = 12, so every point is
            // an affine average of net points. For BBS[0], the net points (0,0), (0,1), (1,0) and
            // (1,1) give x = y = 2/4 = 0.5. The divisor converts to double, so nothing is
            // truncated.
            BBS[4] = (T0Net[0] + 5 * T0Net[4] + T0Net[1] + 5 * T0Net[5]) / 12;
            BBS[1] = (T0Net[0] + T0Net[4] + 5 * T0Net[1] + 5 * T0Net[5]) / 12;
            // The weights 3+11+9+49 sum to 72, and the heaviest falls on net point 5, which pulls
            // this point toward it.
            BBS[5] = (3 * T0Net[0] + 11 * T0Net[4] + 9 * T0Net[1] + 49 * T0Net[5]) / 72;

            BBS[2] = (5 * T0Net[1] + 5 * T0Net[5] + T0Net[2] + T0Net[6]) / 12;
            BBS[6] = (11 * T0Net[1] + 51 * T0Net[5] + T0Net[2] + 9 * T0Net[6]) / 72;

            BBS[8] = (5 * T0Net[4] + 5 * T0Net[5] + T0Net[8] + T0Net[9]) / 12;
            BBS[9] = (7 * T0Net[4] + 23 * T0Net[5] + T0Net[8] + 5 * T0Net[9]) / 36;
            BBS[16] = (T0Net[4] + T0Net[5] + 5 * T0Net[8] + 5 * T0Net[9]) / 12;
            BBS[17] = (T0Net[4] + 2 * T0Net[5] + 4 * T0Net[8] + 11 * T0Net[9]) / 18;


            // In the SetT0Net layout BBS[24] averages (0.5,3), (0.5,2), (1.5,3) and (1.5,2),
            // giving x = 1.0 and y = 2.5.
            BBS[24] = (T0Net[11] + T0Net[8] + T0Net[12] + T0Net[9]) / 4;
            BBS[20] = (T0Net[11] + 5 * T0Net[8] + T0Net[12] + 5 * T0Net[9]) / 12;
            BBS[25] = (T0Net[11] + T0Net[8] + 2 * T0Net[12] + 2 * T0Net[9]) / 6;
            BBS[21] = (3 * T0Net[11] + 19 * T0Net[8] + 9 * T0Net[12] + 41 * T0Net[9]) / 72;
            // The weights 5+5+18+18+1+1 sum to 48. Net points 10 and 13 get small weights, so this
            // row 6, column 2 point already depends on the right side of the net.
            BBS[26] = (5 * T0Net[11] + 5 * T0Net[8] + 18 * T0Net[12] + 18 * T0Net[9] + T0Net[13] + T0Net[10]) / 48;
            BBS[22] = (2 * T0Net[11] + 12 * T0Net[8] + 9 * T0Net[12]
                + 45 * T0Net[9] + T0Net[13] + 3 * T0Net[10]) / 72;


            //edge points
            BBS[12] = (BBS[8] + BBS[16])/2;
            // Row 3 is where the lower and upper left surfaces meet. Points 12 and 13 are
            // midpoints of their neighbours in rows 2 and 4. Points 14 and 15 reach the same
            // property through the later averages, since 14 = (13+15)/2 = (10+18)/2. With each
            // such point at a midpoint, the two surfaces join with matching cross tangents along
            // that row.
            BBS[13] = (BBS[9] + BBS[17])/2;


            // The right block mirrors the left: each formula swaps net indices 0↔3, 1↔2, 4↔7, 5↔6,
            // 8↔10 and 11↔13, keeps 9 and 12, and grid column c becomes column 6 − c. BBS[30]
            // mirrors BBS[0] and averages to (2.5, 0.5).
            BBS[30] = (T0Net[3] + T0Net[7] + T0Net[2] + T0Net[6]) / 4;
            BBS[33] = (T0Net[3] + 5 * T0Net[7] + T0Net[2] + 5 * T0Net[6]) / 12;
            BBS[29] = (T0Net[3] + T0Net[7] + 5 * T0Net[2] + 5 * T0Net[6]) / 12;
            BBS[32] = (3 * T0Net[3] + 11 * T0Net[7] + 9 * T0Net[2] + 49 * T0Net[6]) / 72;

            BBS[28] = (5 * T0Net[2] + 5 * T0Net[6] + T0Net[1] + T0Net[5]) / 12;
            BBS[31] = (11 * T0Net[2] + 51 * T0Net[6] + T0Net[1] + 9 * T0Net[5]) / 72;


            BBS[36] = (5 * T0Net[7] + 5 * T0Net[6] + T0Net[10] + T0Net[9]) / 12;
            BBS[35] = (7 * T0Net[7] + 23 * T0Net[6] + T0Net[10] + 5 * T0Net[9]) / 36;
            BBS[42] = (T0Net[7] + T0Net[6] + 5 * T0Net[10] + 5 * T0Net[9]) / 12;
            BBS[41] = (T0Net[7] + 2 * T0Net[6] + 4 * T0Net[10] + 11 * T0Net[9]) / 18;

            BBS[48] = (T0Net[13] + T0Net[10] + T0Net[12] + T0Net[9]) / 4;
            BBS[45] = (T0Net[13] + 5 * T0Net[10] + T0Net[12] + 5 * T0Net[9]) / 12;
            BBS[47] = (T0Net[13] + T0Net[10] + 2 * T0Net[12] + 2 * T0Net[9]) / 6;
            BBS[44] = (3 * T0Net[13] + 19 * T0Net[10] + 9 * T0Net[12] + 41 * T0Net[9]) / 72;
            BBS[46] = (5 * T0Net[13] + 5 * T0Net[10] + 18 * T0Net[12] + 18 * T0Net[9] + T0Net[11] + T0Net[8]) / 48;
            BBS[43] = (2 * T0Net[13] + 12 * T0Net[10] + 9 * T0Net[12] + 45 * T0Net[9] + T0Net[11] + 3 * T0Net[8]) / 72;


            //edge points
            BBS[39] = (BBS[36] + BBS[42])/2;
            // Same midpoint rule as BBS[12] and BBS[13], applied to row 3 of the right block,
            // columns 5 and 6.
            BBS[38] = (BBS[35] + BBS[41])/2;


            // Column 3 is where the left and right surfaces meet. In rows 0, 1, 5 and 6 its point
            // is the midpoint of its row neighbours in columns 2 and 4; for example, BBS[3] lies
            // between BBS[2] and BBS[28].
            BBS[3] = (BBS[2] +BBS[28])/2;
            BBS[7] = (BBS[6]+BBS[31])/2;
            BBS[23] = (BBS[22]+BBS[43])/2;
            BBS[27] = (BBS[26]+BBS[46])/2;


            // top 
            BBS[11] = (3 * T0Net[4] + 37 * T0Net[5] + 37 * T0Net[6] + 3 * T0Net[7] + -1 * T0Net[8]
                + 18 * T0Net[9] + -1 * T0Net[10]) / 96;
            // BBS[11] has weights summing to 96, with −1 on net points 8 and 10, so it can lie
            // outside the hull of its net points. In the plane it lands at x = 144/96 = 1.5, y =
            // 112/96 ≈ 1.17. Both formulas are unchanged by the left-right swap, and BBS[19] lands
            // at x = 1.5, y ≈ 1.83.
            BBS[19] = (3 * T0Net[4] + 5 * T0Net[5] + 5 * T0Net[6] + 3 * T0Net[7] + 7 * T0Net[8] + 66 * T0Net[9]
                + 7 * T0Net[10]) / 96;

            //interior points
            BBS[15] = (BBS[11] + BBS[19])/2;

            // Column 2 in rows 2 to 4 averages the neighbours one column to each side, reading
            // values already set above, including BBS[15].
            BBS[10] = (BBS[9] + BBS[11])/2;
            BBS[14] = (BBS[13] + BBS[15])/2;
            BBS[18] = (BBS[17] + BBS[19])/2;

            // On the right side, column 4 in rows 2 to 4 averages columns 3 and 5 of the same row.
            BBS[34] = (BBS[11] + BBS[35])/2;
            BBS[37] = (BBS[15] + BBS[38])/2;
            BBS[40] = (BBS[19] + BBS[41])/2;
            // Lines are appended here, so any call to this method also adds to m_BBLines.
            SetBBLines(BBS);
            return BBS;
        }
        /// <summary>
        /// Uses the row layout described for SetBBcoeffs. Each row runs from the left block into
        /// the right one, as in 3 to 28, and then each column links neighbouring rows.
        /// </summary>
        static void SetBBLines(List<Point3d> BBS)
        {
            ///////////////////////////////// step 4 : BB coefs lines/////////////////////////////////

            m_BBLines.Add(new Line(BBS[0], BBS[1]));
            m_BBLines.Add(new Line(BBS[1], BBS[2]));
            m_BBLines.Add(new Line(BBS[2], BBS[3]));
            m_BBLines.Add(new Line(BBS[3], BBS[28]));
            m_BBLines.Add(new Line(BBS[28], BBS[29]));
            m_BBLines.Add(new Line(BBS[29], BBS[30]));


            m_BBLines.Add(new Line(BBS[4], BBS[5]));
            m_BBLines.Add(new Line(BBS[5], BBS[6]));
            m_BBLines.Add(new Line(BBS[6], BBS[7]));
            m_BBLines.Add(new Line(BBS[7], BBS[31]));
            m_BBLines.Add(new Line(BBS[31], BBS[32]));
            m_BBLines.Add(new Line(BBS[32], BBS[33]));

            m_BBLines.Add(new Line(BBS[8], BBS[9]));
            m_BBLines.Add(new Line(BBS[9], BBS[10]));
            m_BBLines.Add(new Line(BBS[10], BBS[11]));
            m_BBLines.Add(new Line(BBS[11], BBS[34]));
            m_BBLines.Add(new Line(BBS[34], BBS[35]));
            m_BBLines.Add(new Line(BBS[35], BBS[36]));

            m_BBLines.Add(new Line(BBS[12], BBS[13]));
            m_BBLines.Add(new Line(BBS[13], BBS[14]));
            m_BBLines.Add(new Line(BBS[14], BBS[15]));
            m_BBLines.Add(new Line(BBS[15], BBS[37]));
            m_BBLines.Add(new Line(BBS[37], BBS[38]));
            m_BBLines.Add(new Line(BBS[38], BBS[39]));

            m_BBLines.Add(new Line(BBS[16], BBS[17]));
            m_BBLines.Add(new Line(BBS[17], BBS[18]));
            m_BBLines.Add(new Line(BBS[18], BBS[19]));
            m_BBLines.Add(new Line(BBS[19], BBS[40]));
            m_BBLines.Add(new Line(BBS[40], BBS[41]));
            m_BBLines.Add(new Line(BBS[41], BBS[42]));

            m_BBLines.Add(new Line(BBS[20], BBS[21]));
            m_BBLines.Add(new Line(BBS[21], BBS[22]));
            m_BBLines.Add(new Line(BBS[22], BBS[23]));
            m_BBLines.Add(new Line(BBS[23], BBS[43]));
            m_BBLines.Add(new Line(BBS[43], BBS[44]));
            m_BBLines.Add(new Line(BBS[44], BBS[45]));

            m_BBLines.Add(new Line(BBS[24], BBS[25]));
            m_BBLines.Add(new Line(BBS[25], BBS[26]));
            m_BBLines.Add(new Line(BBS[26], BBS[27]));
            m_BBLines.Add(new Line(BBS[27], BBS[46]));
            m_BBLines.Add(new Line(BBS[46], BBS[47]));
            m_BBLines.Add(new Line(BBS[47], BBS[48]));




            /// vertical
            m_BBLines.Add(new Line(BBS[0], BBS[4]));
            m_BBLines.Add(new Line(BBS[1], BBS[5]));
            m_BBLines.Add(new Line(BBS[2], BBS[6]));
            m_BBLines.Add(new Line(BBS[3], BBS[7]));
            m_BBLines.Add(new Line(BBS[28], BBS[31]));
            m_BBLines.Add(new Line(BBS[29], BBS[32]));
            m_BBLines.Add(new Line(BBS[30], BBS[33]));


            m_BBLines.Add(new Line(BBS[4], BBS[8]));
            m_BBLines.Add(new Line(BBS[5], BBS[9]));
            m_BBLines.Add(new Line(BBS[6], BBS[10]));
            m_BBLines.Add(new Line(BBS[7], BBS[11]));
            m_BBLines.Add(new Line(BBS[31], BBS[34]));
            m_BBLines.Add(new Line(BBS[32], BBS[35]));
            m_BBLines.Add(new Line(BBS[33], BBS[36]));

            m_BBLines.Add(new Line(BBS[8], BBS[12]));
            m_BBLines.Add(new Line(BBS[9], BBS[13]));
            m_BBLines.Add(new Line(BBS[10], BBS[14]));
            m_BBLines.Add(new Line(BBS[11], BBS[15]));
            m_BBLines.Add(new Line(BBS[34], BBS[37]));
            m_BBLines.Add(new Line(BBS[35], BBS[38]));
            m_BBLines.Add(new Line(BBS[36], BBS[39]));

            m_BBLines.Add(new Line(BBS[12], BBS[16]));
            m_BBLines.Add(new Line(BBS[13], BBS[17]));
            m_BBLines.Add(new Line(BBS[14], BBS[18]));
            m_BBLines.Add(new Line(BBS[15], BBS[19]));
            m_BBLines.Add(new Line(BBS[37], BBS[40]));
            m_BBLines.Add(new Line(BBS[38], BBS[41]));
            m_BBLines.Add(new Line(BBS[39], BBS[42]));

            m_BBLines.Add(new Line(BBS[16], BBS[20]));
            m_BBLines.Add(new Line(BBS[17], BBS[21]));
            m_BBLines.Add(new Line(BBS[18], BBS[22]));
            m_BBLines.Add(new Line(BBS[19], BBS[23]));
            m_BBLines.Add(new Line(BBS[40], BBS[43]));
            m_BBLines.Add(new Line(BBS[41], BBS[44]));
            m_BBLines.Add(new Line(BBS[42], BBS[45]));

            m_BBLines.Add(new Line(BBS[20], BBS[24]));
            m_BBLines.Add(new Line(BBS[21], BBS[25]));
            m_BBLines.Add(new Line(BBS[22], BBS[26]));
            m_BBLines.Add(new Line(BBS[23], BBS[27]));
            m_BBLines.Add(new Line(BBS[43], BBS[46]));
            m_BBLines.Add(new Line(BBS[44], BBS[47]));
            m_BBLines.Add(new Line(BBS[45], BBS[48]));


        }      
        /// <summary>
        /// Splits the 49 points into four 4×4 blocks and builds each one with degree 3 in both
        /// directions. Four points per direction at degree 3 gives each surface a single span.
        /// Neighbouring blocks share one row or column of points, so the surfaces meet along shared
        /// boundary curves.
        /// </summary>
        static void SetT0Surface(List<Point3d> BBs)
        {
             
          
            List<Point3d> controlpoints1 = new List<Point3d>();
            List<Point3d> controlpoints2 = new List<Point3d>();
            List<Point3d> controlpoints3 = new List<Point3d>();
            List<Point3d> controlpoints4 = new List<Point3d>();


            // Rows 0-3 of the left block are already consecutive at indices 0-15, so a plain range
            // works.
            for (int i = 0; i < 16; i++)
                controlpoints1.Add(BBs[i]);
            NurbsSurface s1 = NurbsSurface.CreateFromPoints(controlpoints1, 4, 4, 3, 3);
            m_T0Surfaces.Add(s1);
            // Rows 3-6 of the left block; indices 12-15 are shared with the first surface.
            for (int i = 12; i < 28; i++)
                controlpoints2.Add(BBs[i]);
            NurbsSurface s2 = NurbsSurface.CreateFromPoints(controlpoints2, 4, 4, 3, 3);
            m_T0Surfaces.Add(s2);

            // Right-side points are not consecutive, so each row is built from the column 3 point
            // followed by that row's three right-block points.
            controlpoints3.Add(BBs[3]);
            controlpoints3.Add(BBs[28]);
            controlpoints3.Add(BBs[29]);
            controlpoints3.Add(BBs[30]);

            controlpoints3.Add(BBs[7]);
            controlpoints3.Add(BBs[31]);
            controlpoints3.Add(BBs[32]);
            controlpoints3.Add(BBs[33]);

            controlpoints3.Add(BBs[11]);
            controlpoints3.Add(BBs[34]);
            controlpoints3.Add(BBs[35]);
            controlpoints3.Add(BBs[36]); 

            controlpoints3.Add(BBs[15]);
            controlpoints3.Add(BBs[37]);
            controlpoints3.Add(BBs[38]);
            controlpoints3.Add(BBs[39]);



            NurbsSurface s3 = NurbsSurface.CreateFromPoints(controlpoints3, 4, 4, 3, 3);
            m_T0Surfaces.Add(s3);

            // Begins with the same row that ends the third surface, which gives these two surfaces
            // their common edge.
            controlpoints4.Add(BBs[15]);
            controlpoints4.Add(BBs[37]);
            controlpoints4.Add(BBs[38]);
            controlpoints4.Add(BBs[39]);

            controlpoints4.Add(BBs[19]);
            controlpoints4.Add(BBs[40]);
            controlpoints4.Add(BBs[41]);
            controlpoints4.Add(BBs[42]);

            controlpoints4.Add(BBs[23]);
            controlpoints4.Add(BBs[43]);
            controlpoints4.Add(BBs[44]);
            controlpoints4.Add(BBs[45]);

            controlpoints4.Add(BBs[27]);
            controlpoints4.Add(BBs[46]);
            controlpoints4.Add(BBs[47]);
            controlpoints4.Add(BBs[48]);


            NurbsSurface s4 = NurbsSurface.CreateFromPoints(controlpoints4, 4, 4, 3, 3);
            m_T0Surfaces.Add(s4);

            




        }

        /// <summary>
        /// Returning null leaves the component with Grasshopper's default icon.
        /// </summary>
        protected override System.Drawing.Bitmap Icon => null;
      
        /// <summary>
        /// Grasshopper identifies the component in saved files by this value, so it must stay
        /// constant.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("ac8042c8-73b1-427c-8afb-b6df7f23b3aa"); }
        }
    }
}
