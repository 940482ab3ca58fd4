using System;
using System.Collections.Generic;
using System.Linq;
using Rhino;
using Rhino.Geometry;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
 using System.IO;
using System.Globalization;
using Extensions;

namespace Grasshopper2
{
    /// <summary>
    /// Every field is static, so all instances of this component share the same inputs and results,
    /// and a solve of one overwrites another's.
    /// </summary>
    public class _3AxisGCode : GH_Component
    {
        //Iputs
        static string m_PpathFileName; //path to the file with the ppaths
        static int m_DepositionFeedRate; //extrusion feed rate (feed rate for ppaths longer than m_MinPpathLength
        static int m_ShortDepositionFeedRate; //extrusion feed rate for short ppath (shorter than m_MinPpathLength)
        static int m_MoveFeedRate; //speed at which the tool moves
        static double m_DepositionScale; //the deposition width, with which all ppath radii are multiplied
        static List<List<Point3d>> m_Ppaths; //the ppaths
        static List<List<double>> m_TubeRadiis; //the tube radii (as read from the file, multiply by Deposition Width 
        static List<Curve> m_Curves; //ppaths as curves
        static List<Brep> m_Tubes; //ppaths as 3D tubes with some variable proported to tube radii
        static double m_MinPpathLength; //ppaths shorter than this length will be extruted with ShortDepositionFeedRate
        static string m_ExportFileName; //path to the Gcode file
        static bool m_blSaveFile; //i t is false - do not save file; if it is true - save file
        static double m_ConnectDist;//distance between two points, below which the print head will not retract when transitioning from one ppath to another
        static double m_ARetract;//stepper motor retraction amount when transitiong from one ppath to another
        static double m_ZRetract;//up in Z motion when transitiong from one ppath to another (used also in connecting ppaths 


        public _3AxisGCode() : base("3AxisGCode", "3AxisGCode",
          "3AxisGCode",
          "Category", "3AxisGCode")
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("PpathFileName", "PpathFileName", "PpathFileName", GH_ParamAccess.item);
            pManager.AddIntegerParameter("DepositionFeedRate", "DepositionFeedRate", "DepositionFeedRate", GH_ParamAccess.item);
            pManager.AddIntegerParameter("ShortDepositionFeedRate", "ShortDepositionFeedRate", "ShortDepositionFeedRate", GH_ParamAccess.item);
            pManager.AddIntegerParameter("MoveFeedRate", "MoveFeedRate", "MoveFeedRate", GH_ParamAccess.item);
            pManager.AddNumberParameter("DepositionScale", "DepositionScale", "DepositionScale", GH_ParamAccess.item);
            pManager.AddNumberParameter("MinPpathLength", "MinPpathLength", "MinPpathLength", GH_ParamAccess.item);
            pManager.AddTextParameter("ExportFileName", "ExportFileName", "ExportFileName", GH_ParamAccess.item);
            pManager.AddBooleanParameter("SaveFile", "SaveFile", "SaveFile", GH_ParamAccess.item);
            pManager.AddNumberParameter("ConnectDistance", "ConnectDistance", "ConnectDistance", GH_ParamAccess.item);
            pManager.AddNumberParameter("ARetract", "ARetract", "ARetract", GH_ParamAccess.item);
            pManager.AddNumberParameter("ZRetract", "ZRetract", "ZRetract", GH_ParamAccess.item);


        }
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "Curves", "Curves", GH_ParamAccess.list);
            pManager.AddBrepParameter("Tubes", "Tubes", "Tubes", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            DA.GetData(0, ref m_PpathFileName);
            DA.GetData(1, ref m_DepositionFeedRate);
            DA.GetData(2, ref m_ShortDepositionFeedRate);
            DA.GetData(3, ref m_MoveFeedRate);
            DA.GetData(4, ref m_DepositionScale);
            DA.GetData(5, ref m_MinPpathLength);
            DA.GetData(6, ref m_ExportFileName);
            DA.GetData(7, ref m_blSaveFile);
            DA.GetData(8, ref m_ConnectDist);
            DA.GetData(9, ref m_ARetract);
            DA.GetData(10, ref m_ZRetract);

            // Init must run before ReadPpaths, which appends to the lists. Without it, paths from
            // earlier solves would pile up.
            Init();
            ReadPpaths(); //this sets: m_Ppaths and  m_TubeRadiis

            SetCurvesTubes();

            // Export runs after SetCurvesTubes. It inserts a lead-in path into m_Ppaths, and this
            // order keeps that path out of the Curves and Tubes outputs.
            if (m_blSaveFile)
                ExportGcode();
            DA.SetDataList(0, m_Curves);
            DA.SetDataList(1, m_Tubes);
        }

        private static void ReadPpaths()
        {
            List<Point3d> newPpath = new List<Point3d>();
            List<double> tubeRadiis = new List<double>() ;
            string content = File.ReadAllText(m_PpathFileName);
            // Lines end in "\n" or "\r\n".
            string[] lines = content.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            for (int i = 0; i < lines.Length; i++)
            {
                string[] elements = lines[i].Split(new string[] { "," }, StringSplitOptions.None);
                if (elements[0].CompareTo("") == 0)
                    continue;
                if (elements[0].CompareTo("PpathEnd") == 0)
                {
                    // Only paths with four or more points are kept. Points after the last PpathEnd
                    // are never added.
                    if (newPpath.Count > 3) //there are no one point paths
                    {
                        m_Ppaths.Add(newPpath);
                        m_TubeRadiis.Add(tubeRadiis);
                    }
                    newPpath = new List<Point3d>();
                    tubeRadiis = new List<double>();
                    continue;
                }

                // Columns 0-2 are X, Y, Z and column 5 is the radius; columns 3 and 4 are not
                // read. A line with fewer than six fields throws. Numbers use a decimal point.
                Point3d p = new Point3d(Convert.ToDouble(elements[0], CultureInfo.InvariantCulture), Convert.ToDouble(elements[1], CultureInfo.InvariantCulture), Convert.ToDouble(elements[2], CultureInfo.InvariantCulture));
                double r = Convert.ToDouble(elements[5], CultureInfo.InvariantCulture);
                newPpath.Add(p);
                tubeRadiis.Add(r);
            }
        }

        private static void SetCurvesTubes() //this sets m_Curves, m_Tubes
        {
            m_Tubes = new List<Brep>();
            for (int i = 0; i < m_Ppaths.Count; i++)
            {
                Curve c = Curve.CreateInterpolatedCurve(m_Ppaths[i], 3);
                m_Curves.Add(c);

                List<double> parameters = new List<double>();
                List<double> radii = new List<double>();
                for (int j = 0; j < m_Ppaths[i].Count; j++)
                {
                    // Evenly spaced parameters over the curve's domain: with 5 points they are at
                    // 0, 0.25, 0.5, 0.75 and 1 of it.
                    parameters.Add(c.Domain.ParameterAt((double)j / (m_Ppaths[i].Count - 1)));
                    radii.Add(m_DepositionScale * m_TubeRadiis[i][j]);
                }

                Brep[] b = Brep.CreatePipe(c, parameters, radii, false, PipeCapMode.Flat, false, 0.01, 0.01);
                for (int j = 0; j < b.Length; j++)
                    m_Tubes.Add(b[j]);

            }
        }

        private static void ExportGcode()
        {
            double aAxisPos;
            Point3d a, b, previousB;
            previousB = new Point3d();
            bool blFirstPt = true;
            string prefix;
            double distance;
            double deltaZ;

            List<Point3d> pathExtra = new List<Point3d>();
            // Throws when no path was read. Every Z is raised by the first point's scaled radius,
            // e.g. 0.5 × 0.8 = 0.4.
            double tubeRadiusAtZero = m_TubeRadiis[0][0] * m_DepositionScale;
            deltaZ = tubeRadiusAtZero;
            // Output is built only by appending, so any old file is removed first.
            File.Delete(m_ExportFileName);

            File.AppendAllText(m_ExportFileName, "G90 ; set absolute positioning\n");
            File.AppendAllText(m_ExportFileName, "M82 ; set extruder absolute mode\n");
            File.AppendAllText(m_ExportFileName, "M106 S0; set fan speed to 0\n");
            File.AppendAllText(m_ExportFileName, "M104 S200; heat the extuder to temperature 200\n");
            File.AppendAllText(m_ExportFileName, "M109 S200; wait for setting extruder temperature\n");
            File.AppendAllText(m_ExportFileName, "G1 Z15 F1500\n");
            File.AppendAllText(m_ExportFileName, "G92 A0 ; zero the extruded length\n");
            File.AppendAllText(m_ExportFileName, "G1 A-6.5 F1500\n");
            File.AppendAllText(m_ExportFileName, "G1 A0 F1500\n");
            File.AppendAllText(m_ExportFileName, "G92 A0\n");
            File.AppendAllText(m_ExportFileName, "B0 C0\n");


            // Lead-in path from a fixed start point to the first print point. With two points, its
            // back path is a single move carrying the full ZRetract and ARetract.
            pathExtra.Add(new Point3d(-40,-40,40));
            pathExtra.Add(m_Ppaths[0][0]);
            m_Ppaths.Insert(0, pathExtra);

            aAxisPos = 0;
            for (int i=0; i < m_Ppaths.Count; i++)
            {
                b = m_Ppaths[i][0];
                b.Z += deltaZ;
                // A path starting within ConnectDist of the previous end is joined by one G1,
                // without retraction. blFirstPt stays false, so no new feed rate is written and
                // the previous F stays in effect.
                if(i!=0 && b.DistanceTo(previousB)< m_ConnectDist)
                {
                    File.AppendAllText(m_ExportFileName, "G1 X" + b.X.ToS(3) + " Y" + (b.Y).ToS(3) + " Z" + b.Z.ToS(3) + " ; Connect paths - Path " + i.ToString() + "\n");
                }
                else
                {
                    if(i!=0)
                    {
                        // Retraces the finished path backwards from its end. Z ramps up to
                        // ZRetract while A ramps down by ARetract. Example: 5 points with ZRetract
                        // 2 gives 4 steps of 0.5. The list is reversed in place, but it has
                        // already been written.
                        m_Ppaths[i - 1].Reverse();
                        double stepZ = m_ZRetract / (m_Ppaths[i-1].Count - 1);
                        double stepA = m_ARetract / (m_Ppaths[i-1].Count - 1);
                        for (int j=1;j<m_Ppaths[i-1].Count;j++)
                        {
                            Point3d pp = m_Ppaths[i - 1][j];
                            pp.Z += j * stepZ + deltaZ;
                            File.AppendAllText(m_ExportFileName, "G0 X" + pp.X.ToS(3) + " Y" + (pp.Y).ToS(3) + " Z" + pp.Z.ToS(3) + " A" + (aAxisPos - stepA).ToS(4) + " F" + m_MoveFeedRate.ToString() + " ; A- Step Retract and Back Path " + (i-1).ToString() + "\n");
                            aAxisPos -= stepA;
                        }
                    }
                    else
                    {
                        File.AppendAllText(m_ExportFileName, "G0 Z" + (b.Z+m_ZRetract).ToS(3) + " A" + (aAxisPos - m_ARetract).ToS(4) + " F" + m_MoveFeedRate.ToString() + ";A- Retract and Path " + i.ToString() + "\n");
                        aAxisPos -= m_ARetract;
                    }

                    //retract in A, move in Z
                    File.AppendAllText(m_ExportFileName, "G0 X" + (b.X).ToS(3) + " Y" + (b.Y).ToS(3) + " Z" + b.Z.ToS(3) + " F" + m_MoveFeedRate.ToString() + "; Path " + i.ToString() + "\n");
                    blFirstPt = true;
                    // After the retract, aAxisPos is ARetract lower, and adding it back primes
                    // the extruder before deposition.
                    aAxisPos += m_ARetract;
                    File.AppendAllText(m_ExportFileName, "G0 A" + aAxisPos.ToS(4) + " F" + m_MoveFeedRate.ToString() + "; A+ Retract \n");
                }


                previousB = b;
                // The length along the path's points.
                double pathLength = new Polyline(m_Ppaths[i]).Length;
                for (int j = 1; j < m_Ppaths[i].Count; j++)
                {
                    b = m_Ppaths[i][j];
                    b.Z += deltaZ;
                    distance = previousB.DistanceTo(b);
                    // A is absolute (M82), so it accumulates. A 10-unit segment adds 2.0898.
                    aAxisPos += 0.20898 * distance;
                    previousB = b;
                    prefix = "";
                    // F is modal in G-code, so the feed rate is written only on the first
                    // deposition move after a retract.
                    if (blFirstPt)
                    {
                        if (pathLength < m_MinPpathLength)
                            prefix = " F" + m_ShortDepositionFeedRate.ToString();
                        else
                            prefix = " F" + m_DepositionFeedRate.ToString();
                    }
                    File.AppendAllText(m_ExportFileName,"G1 X" + (b.X).ToS(3) + " Y" + (b.Y).ToS(3) + " Z" + b.Z.ToS(3) + " A" + aAxisPos.ToS(4) + prefix + "\n");
                    blFirstPt = false;
                }
            }
            File.AppendAllText(m_ExportFileName, "G0 Z150 F1000 ; Retract tool in Z \n");
            File.AppendAllText(m_ExportFileName, "G0 X150 Y150 F1000 ; Retract tool \n");
        }
         private static void Init()
        {
            m_Ppaths = new List<List<Point3d>>();
            m_TubeRadiis = new List<List<double>>();
            m_Curves = new List<Curve>();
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
            get { return new Guid("cd97ce78-043a-42cd-82a6-0f43c756f436"); }
        }
    }
}
