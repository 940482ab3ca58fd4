/*
 * Grasshopper component that fills a box with straight print lines laid out as stacked rows of
 * tubes, rotates and places them, and outputs pipe breps around each line. Each solve reads the
 * inputs, resets the line and tube lists in Init, then lets GeneratePrintLines build, move and
 * order the lines and make the tubes. Optional steps write the lines as gcode with extrusion on
 * axis A, or as a CSV path list of point rows and PpathEnd rows. All state lives in static fields,
 * so every instance of the component shares it.
 */
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Globalization;
using Extensions;

namespace GrasshopperProjects 
{
    public class Prism : GH_Component
    {
        /// <summary>
        /// These lists are shared by all instances and replaced at the start of each solve by Init.
        /// </summary>
        private static List<Brep> m_Tubes;
        private static List<Line> m_PrintLines;
        private static double m_Length;
        private static double m_Width;
        private static double m_Height;
        private static double m_TubeRadius;
        /// <summary>
        /// m_F is the feed rate added to the first printing move after each travel move.
        /// </summary>
        private static double m_F;
        /// <summary>
        /// m_Case selects the layout: 1, 2 or 3.
        /// </summary>
        private static int m_Case;
        private static bool m_exportGcode;
        private static bool m_exportSim;
        private static string m_name;
        private static double m_angle;
        private static Point3d m_Location;

        public Prism()
          : base("Prism", "Nickname",
              "Description",
              "Printing", "Production")
        {
        }

   
        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("Length", "Length", "Length", GH_ParamAccess.item);
            pManager.AddNumberParameter("Width", "Width", "Width", GH_ParamAccess.item);
            pManager.AddNumberParameter("Height", "Height", "Height", GH_ParamAccess.item);
            pManager.AddNumberParameter("TubeRadius", "TubeRadius", "TubeRadius", GH_ParamAccess.item);
            pManager.AddNumberParameter("F", "F", "F", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Case", "Case", "Case", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Export Gcode", "Gcode", "", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Export Simulation", "Simulation", "", GH_ParamAccess.item);
            pManager.AddTextParameter("File Name", "Name", "", GH_ParamAccess.item, "");
            pManager.AddAngleParameter("Rotate", "R", "radian", GH_ParamAccess.item, 0);
            pManager.AddPointParameter("Location", "L", "", GH_ParamAccess.item, Point3d.Origin);
        }

    
        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Tubes", "Tubes", "Tubes", GH_ParamAccess.list);
        }

        /// <summary>
        /// Inputs are read without checking results. An input that can't be read keeps the previous
        /// solve's value, because the fields are static.
        /// </summary>
        protected override void SolveInstance(IGH_DataAccess DA)
        {

            DA.GetData(0, ref m_Width);
            DA.GetData(1, ref m_Length);
            DA.GetData(2, ref m_Height);
            DA.GetData(3, ref m_TubeRadius);
            DA.GetData(4, ref m_F);
            DA.GetData(5, ref m_Case);
            DA.GetData(6, ref m_exportGcode);
            DA.GetData(7, ref m_exportSim);
            DA.GetData(8, ref m_name);
            DA.GetData(9, ref m_angle);
            DA.GetData(10, ref m_Location);
            string path = "";
            // Init must run before GeneratePrintLines so that lines and tubes from an earlier
            // solve are not kept.
            Init();

            GeneratePrintLines();
            // The gcode file is the name plus .gcode, and an empty name gives Prism.gcode.
            if(m_exportGcode)
            {
                if (m_name == "")
                {
                    path = @"D://Prism.gcode";
                    ExportGcode(path);
                }
                else
                {
                    path = @"D://" + m_name + ".gcode";
                    ExportGcode(path);
                }
             
            }
            // The simulation file is the name plus Prism.csv: name a gives aPrism.csv, and an
            // empty name gives Prism.csv.
            if(m_exportSim)
            {
                if (m_name == "") ExportPpaths(@"D://Prism.csv");
                else ExportPpaths(@"D://" + m_name + "Prism.csv");
            }
            DA.SetDataList(0, m_Tubes);
            
        }
        /// <summary>
        /// Builds one layer of parallel lines per tube diameter, centred on tube centres. Example:
        /// radius 1 and height 5 gives layers at z 1 and 3 only, since 5 is not below the height.
        /// Any case other than 1, 2 or 3 adds no lines, and the bounding box step then runs on an
        /// empty point list.
        /// </summary>
        private static void GeneratePrintLines()
        {
            Line line;



            #region Case 1
            if(m_Case == 1)
            {
                // Layers go up Z from one radius in steps of one diameter. Within a layer, rows
                // step along Y the same way, and each line runs along X from 0 to m_Width. Radius
                // 1 and m_Length 6 give rows at y 1, 3 and 5.
                for (double i = m_TubeRadius; i<m_Height;i+=2*m_TubeRadius)
               {
                    for (double j=m_TubeRadius;j<m_Length;j+=(2*m_TubeRadius))
                    {
                        line = new Line(0,j,i,m_Width,j,i);
                        m_PrintLines.Add(line);
                    }
               }
            }
            else if(m_Case == 2)
            {
                // Same layering, with rows stepping along X across m_Width and each line running
                // along Y from 0 to m_Length.
                for (double i = m_TubeRadius; i < m_Height; i += 2 * m_TubeRadius)
                {
                    for (double j = m_TubeRadius; j < m_Width; j += (2 * m_TubeRadius))
                    {
                        line = new Line(j, 0, i,j, m_Length,i);
                        m_PrintLines.Add(line);
                    }
                }
            }
            else if (m_Case == 3)
            {
                // Each layer holds X-direction lines in the first half of m_Length, then
                // Y-direction lines from the middle to m_Length. Radius 1 and m_Length 8 give X
                // lines at y 1 and 3, then Y lines starting at y 4.
                for (double i = m_TubeRadius; i < m_Height; i += 2 * m_TubeRadius)
                {
                    for (double j = m_TubeRadius; j < 0.5 * m_Length; j += (2 * m_TubeRadius))
                    {
                        line = new Line(0, j, i, m_Width, j, i);
                        m_PrintLines.Add(line);
                    }
                    for (double j = m_TubeRadius; j < m_Width; j += (2 * m_TubeRadius))
                    {
                        line = new Line(j, 0.5 * m_Length, i, j, m_Length, i);
                        m_PrintLines.Add(line);
                    }
                }
            }

            #endregion
            #region Moving the prism to the right place
            List<Point3d> pts = new List<Point3d>();
            foreach (Line crv in m_PrintLines)
            {
                pts.Add(crv.From);
                pts.Add(crv.To);
            }
            // The box around all endpoints supplies the centre used by both moves.
            BoundingBox bb = new BoundingBox(pts);

            // Rotating about the box centre keeps that centre fixed, so the translation that
            // follows lands it exactly on m_Location. Swapping the two steps would place the
            // centre elsewhere.
            Transform c = Transform.Rotation(m_angle, Vector3d.ZAxis, bb.Center);

            Vector3d diff = m_Location - bb.Center;

            Transform d = Transform.Translation(diff);

            for (int i = 0; i < m_PrintLines.Count; i++)
            {
                // Endpoints are value copies, so the transformed points are stored back by
                // building a new Line.
                Point3d clone_p1 = m_PrintLines[i].From;
                Point3d clone_p2 = m_PrintLines[i].To;
                clone_p1.Transform(c);
                clone_p2.Transform(c);
                clone_p1.Transform(d);
                clone_p2.Transform(d);
                m_PrintLines[i] = new Line(clone_p1, clone_p2);
            }
            #endregion
            ReversePrintLines();
            SetTubes();


        }
        /// <summary>
        /// Walks the lines in order and flips any line whose end lies nearer the previous line's
        /// end than its start does, so each line starts on the side where the last one ended. Flips
        /// are written back, so each check uses the already flipped previous line. Example: the
        /// previous line ends at (10,1) and the next runs from (0,3) to (10,3). Its end is 2 away
        /// and its start about 10.2 away, so it becomes (10,3) to (0,3).
        /// </summary>
        private static void ReversePrintLines()
        {
            for (int i = 1; i < m_PrintLines.Count; i++)
            {
                Point3d p1;
                Point3d p2;
                Point3d p3;

                p1 = m_PrintLines[i - 1].To;
                p2 = m_PrintLines[i].From;
                p3 = m_PrintLines[i].To;

                if (p1.DistanceTo(p3) < p1.DistanceTo(p2))
                {
                    m_PrintLines[i] = new Line(p3, p2);
                }
            }
        }
        /// <summary>
        /// Each line becomes a cubic curve through its two ends and its points at 0.3 and 0.7. That
        /// curve gets a round-capped pipe with m_TubeRadius given at four parameters and tolerances
        /// of 0.01. Every brep CreatePipe returns is kept.
        /// </summary>
        private static void SetTubes()
        {
            Brep[] tubesBreps;
            List<double> parameters = new List<double>();
            List<double> tubeRadii = new List<double>();
            List<Point3d> pts= new List<Point3d>();

            tubeRadii.Add(m_TubeRadius);
            tubeRadii.Add(m_TubeRadius);
            tubeRadii.Add(m_TubeRadius);
            tubeRadii.Add(m_TubeRadius);

            parameters.Add(0);
            parameters.Add(0.3);
            parameters.Add(0.7);
            parameters.Add(1);

            Curve tube;
            for (int i = 0; i < m_PrintLines.Count; i++)
            {
                pts.Clear();

                pts.Add(m_PrintLines[i].From);
                pts.Add(m_PrintLines[i].PointAt(0.3));
                pts.Add(m_PrintLines[i].PointAt(0.7));
                pts.Add(m_PrintLines[i].To);


                tube = Curve.CreateInterpolatedCurve(pts,3);
                tubesBreps = Brep.CreatePipe(tube, parameters, tubeRadii, false, PipeCapMode.Round, false, 0.01, 0.01);
                for (int j = 0; j < tubesBreps.Length; j++) m_Tubes.Add(tubesBreps[j]);
            }
        }
        /// <summary>
        /// Starts a new file. For each line it writes a row for the start and a row for the end,
        /// each holding x, y and z at three digits, then 0, 0 and the tube radius. A bare PpathEnd
        /// row follows each line.
        /// </summary>
        private static void ExportPpaths(string FileName)
        {
            File.Delete(FileName);
            Point3d p;

            for (int i = 0; i < m_PrintLines.Count; i++)
            {
                p = m_PrintLines[i].From;
                File.AppendAllText(FileName, p.X.ToS(3) + "," + p.Y.ToS(3) + "," + p.Z.ToS(3) + ",0,0," + m_TubeRadius.ToS(3) + "\n");
                p = m_PrintLines[i].To;
                File.AppendAllText(FileName, p.X.ToS(3) + "," + p.Y.ToS(3) + "," + p.Z.ToS(3) + ",0,0," + m_TubeRadius.ToS(3) + "\n");
                File.AppendAllText(FileName, "PpathEnd\n");
            }
        }
        /// <summary>
        /// Writes a fixed header, then treats a purge lead-in and each print line as a short path.
        /// Each path's curve is sampled and written as absolute moves with extrusion on the A axis.
        /// Every written point is lifted by one tube radius.
        /// </summary>
        private static void ExportGcode(string FileName)
        {
            double e = 0;
            Point3d p, pPt=new Point3d();
            bool first = true;


            double dist;
            string Fval;
            List<List<Point3d>> m_Ppaths = new List<List<Point3d>>();
            List<Point3d> path = new List<Point3d>();
            double area;
            // The extrusion factor grows with the square of the radius: radius 0.4 gives 4, and
            // radius 0.2 gives 1.
            area = (m_TubeRadius/0.2)*(m_TubeRadius / 0.2);    
            // travelSpeed is used only for the initial Z lift and the A priming move.
            int travelSpeed = 1200;

            File.Delete(FileName);
            File.AppendAllText(FileName, "G90 ; set absolute positioning\n");
            File.AppendAllText(FileName, "M82 ; set extruder absolute mode\n");
            File.AppendAllText(FileName, "M106 S0; set fan speed to 0\n");
            File.AppendAllText(FileName, "M104 S200; heat the extuder to temperature 200\n");
            File.AppendAllText(FileName, "M109 S200; wait for setting extruder temperature\n");
            File.AppendAllText(FileName, "G1 Z15 F" + travelSpeed.ToString() + "\n");
            // Zeroes A, pulls it back to -6.5, returns it to 0 and zeroes it again, so the running
            // total e below starts from 0.
            File.AppendAllText(FileName, "G92 A0 ; zero the extruded length\n");
            File.AppendAllText(FileName, "G1 A-6.5 F" + travelSpeed.ToString() + "\n");
            File.AppendAllText(FileName, "G1 A0\n");
            File.AppendAllText(FileName, "G92 A0\n");
            File.AppendAllText(FileName, "B0 C0\n");

            // A first path runs from a fixed purge point most of the way toward the start of the
            // first line, so printing begins near it. Without print lines there is no first path.
            Point3d purgepoint = new Point3d(-10, -10, 10);
            if (m_PrintLines.Count > 0)
            {
                path.Add(purgepoint);
                path.Add(purgepoint + 0.3 * (m_PrintLines[0].From - purgepoint));
                path.Add(purgepoint + 0.7 * (m_PrintLines[0].From - purgepoint));
                m_Ppaths.Add(path);
            }
            for (int i=0; i<m_PrintLines.Count; i++)
            {
                // Each print line becomes four points on it at 0, 0.3, 0.7 and 1, matching the
                // points used for its tube.
                path = new List<Point3d>();
                path.Add(m_PrintLines[i].From);
                path.Add(m_PrintLines[i].From + 0.3 * (m_PrintLines[i].To - m_PrintLines[i].From));
                path.Add(m_PrintLines[i].From + 0.7 * (m_PrintLines[i].To - m_PrintLines[i].From));
                path.Add(m_PrintLines[i].To);
                m_Ppaths.Add(path);

            }

            e = 0;
          


            for (int i = 0; i < m_Ppaths.Count; i++)
            {
                // A cubic curve through the path's points; sampling below runs along its arc
                // length.
                Curve C = Curve.CreateInterpolatedCurve(m_Ppaths[i], 3);
                p = m_Ppaths[i][0];
                p.Z += m_TubeRadius;

                // If the next path starts within one tube diameter plus 0.2 of the last point, the
                // gap is bridged with a printing move that extrudes for its length.
                if (i != 0 && p.DistanceTo(pPt) < 2*m_TubeRadius + 0.2)
                {
                    // The bridge extrudes in proportion to its length. With radius 0.4 the factor
                    // is 4, so a 0.9 gap adds about 0.2395 to e.
                    e += 0.06651616 * area * p.DistanceTo(pPt);
                    File.AppendAllText(FileName, "G1 X" + p.X.ToS(3) +
                                        " Y" + p.Y.ToS(3) +
                                        " Z" + p.Z.ToS(3) +
                                        " A" + e.ToS(4) +
                                        " ; Connect paths - Path " +
                                        i.ToString() + "\n");
                }
                else
                {
                    // A travel move at F1500 with no extrusion. Setting first makes the next
                    // printing move carry m_F.
                    File.AppendAllText(FileName, "G0 X" + p.X.ToS(3) +
                                        " Y" + p.Y.ToS(3) +
                                        " Z" + p.Z.ToS(3) +
                                        " F1500 ; Path " +
                                        i.ToString() + "\n");
                    first = true;
                }
                pPt = p;
                // Points are taken at arc lengths 1, 1.5, 2 and so on, staying below the curve
                // length. A length-4 path gives points at 1, 1.5, 2, 2.5, 3 and 3.5, then the end
                // point below. Each point adds extrusion in proportion to the straight step from
                // the previous one.
                for (double j = 1; j < C.GetLength(); j += 0.5)
                {
                    p = C.PointAtLength(j);
                    p.Z += m_TubeRadius;
                    dist = pPt.DistanceTo(p);
                    e += 0.06651616 * area * dist;
                    pPt = p;
                    Fval = "";
                    // The feed rate appears only on the first printing move after a travel, since
                    // gcode keeps the last F. A bridged connection leaves first false, so no F is
                    // written after it.
                    if (first) Fval = " F" + m_F.ToString(CultureInfo.InvariantCulture);
                    File.AppendAllText(FileName, "G1 X" + p.X.ToS(3) +
                                          " Y" + p.Y.ToS(3) +
                                          " Z" + p.Z.ToS(3) +
                                          " A" + e.ToS(4) +
                                          Fval + "\n");
                    first = false;
                }
                // The end point is written separately because the sampling stops short of the full
                // length.
                p = C.PointAtEnd;
                p.Z += m_TubeRadius;
                dist = pPt.DistanceTo(p);
                e += 0.06651616 * area * dist;
                pPt = p;
                Fval = "";
                if (first) Fval = " F" + m_F.ToString(CultureInfo.InvariantCulture);
                File.AppendAllText(FileName, "G1 X" + p.X.ToS(3) +
                                          " Y" + p.Y.ToS(3) +
                                          " Z" + p.Z.ToS(3) +
                                          " A" + e.ToS(4) +
                                          Fval + "\n");
                first = false;

            }
            // The program ends by raising Z to 150, then moving X and Y to 150.
            File.AppendAllText(FileName, "G0 Z150 F1000 ; Retract tool in Z \n");
            File.AppendAllText(FileName, "G0 X150 Y150 F1000 ; Retract tool \n");

        }
        /// <summary>
        /// Fresh lists make each solve start with no lines and no tubes.
        /// </summary>
        private static void Init()
        {
            m_PrintLines = new List<Line>();
            m_Tubes = new List<Brep>();
        }
        protected override System.Drawing.Bitmap Icon => null;

        public override Guid ComponentGuid => new Guid(
            "1a725a0b-bca8-4637-95c4-22257dadee3e");
    }
}
