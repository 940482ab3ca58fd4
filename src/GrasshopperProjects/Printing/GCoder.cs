/*
 * Turns a text list of toolpaths into gcode for a printer with a three-input mixing nozzle, and
 * into interpolated curves for display. ReadPpaths must run first. It fills the path list and, in
 * step, one channel number per path, so index i of both lists belongs to the same path.
 * ExportGcode then deletes the target file and appends to it, in order, the start block, a mix
 * block whenever the channel changes, one travel move and a run of extruding moves per path, and
 * the end block. CurveList rebuilds curves from the same path list on each read.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

using GrasshopperProjects;
using Rhino.Geometry.Collections;
using Extensions;

namespace GrasshopperProjects.Printing
{
    /// <summary>
    /// Reads a path list written as point rows ending in "PpathEnd" rows and writes gcode with a
    /// mix command where the material channel changes. Each instance keeps its own channel list
    /// and curve list.
    /// </summary>
    class GCoder
    {
        /// <summary>
        /// Invariant culture keeps the decimal point a dot on any machine, both when parsing the
        /// path file and when writing mix weights.
        /// </summary>
        private static IFormatProvider format = CultureInfo.InvariantCulture;
		
        /// <summary>
        /// Number of digits the X, Y and Z helpers pass to ToS for coordinates.
        /// </summary>
        private static int decimal_precision = 3;
        /// <summary>
        /// Holds one entry per PpathEnd row, kept parallel to m_Ppaths.
        /// </summary>
        private List<int> ChanelIDs = new List<int>();
        /// <summary>
        /// Both paths are replaced by the constructor arguments before any read or write.
        /// </summary>
        private        string filePath = @"C:\Users\galnedor\Desktop\Ppaths.csv";
        private        string ExportPath = @"C:\Users\galnedor\Desktop\Ppaths.gcode";
        /// <summary>
        /// Holds one point list per path, in file order.
        /// </summary>
        private        List<List<Point3d>> m_Ppaths = new List<List<Point3d>>();
        private        List<Curve> m_Curves = new List<Curve>();
        /// <summary>
        /// dFeedRate goes on every extruding move; mFeedRate goes only on the first move of each
        /// path.
        /// </summary>
        private        int dFeedRate=600;
        private        int mFeedRate=1000;
        /// <summary>
        /// The nozzle size, filament size and scale set both the Z lift and the extrusion per unit
        /// of travel. Only the properties change them.
        /// </summary>
        private  double filament_diameter=1.75;
        private  double nozzle_diameter=0.4;
        private  double depositionScale=1;


        public GCoder(string pathfile, string ExportFileName)
        {
            this.filePath = pathfile;
            this.ExportPath = ExportFileName;
        }
        public int DepositionFeedRate
        {
            get { return dFeedRate; }
            set { dFeedRate = value; }
        }
        public int MoveFeedRate
        {
            get { return mFeedRate; }
            set { mFeedRate = value; }
        }
        public double DepositionScale
        {
            get { return depositionScale; }
            set { depositionScale = value; }
        }
        public double Nozzle_diameter
        {
            get { return nozzle_diameter; }
            set { nozzle_diameter = value; }
        }
        public double Filament_diameter
        {
            get { return filament_diameter; }
            set { filament_diameter = value; }
        }
        public List<Curve> CurveList
        {
            get { SetCurves();  return m_Curves; }
        }
       
        public List<int> ChanelList
        {
            get { return ChanelIDs; }
        }


        /// <summary>
        /// Rows are split on commas and trimmed. A row whose first cell contains PpathEnd closes
        /// the current path, stores it and reads its channel. Any other row must start with three
        /// numbers in invariant format, and further cells are ignored. Points after the last
        /// PpathEnd row are dropped. Repeated calls append to the lists already filled.
        /// </summary>
        public void ReadPpaths()
        {
            // This sets the default culture for threads started afterwards in the app domain. The
            // parsing below passes the invariant format explicitly as well.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture =  System.Globalization.CultureInfo.InvariantCulture;

            List<Point3d> pt1=new List<Point3d>();
            
            string[] allLines = File.ReadAllLines(filePath);
            for (int j = 0; j < allLines.Length; j++)
            {
                string[] lineValues = allLines[j].Split(new string[] { "," }, StringSplitOptions.None);
                lineValues = lineValues.Select(x => x.Trim()).ToArray();

                if (lineValues[0].Contains("PpathEnd")) 
                {
                    m_Ppaths.Add(pt1);
                    // A new list rather than Clear, because the list just stored must stay intact.
                    pt1 = new List<Point3d>();
                    ChanelIDs.Add(GetID(lineValues[0]));
                }
                else
                {
                    Point3d position = new Point3d(double.Parse(lineValues[0], format),
                                                   double.Parse(lineValues[1], format),
                                                   double.Parse(lineValues[2], format));
                    pt1.Add(position);

                    
                }

            }
        }
        /// <summary>
        /// Needs ReadPpaths first, and every path must hold at least one point. Each path starts
        /// with a move at the move feed rate with no E to its first point, then extruding moves to
        /// each later point. Every Z is raised by half the scaled nozzle diameter, which is 0.2 at
        /// the defaults.
        /// </summary>
        public void ExportGcode()
        {
            double IncrementExtrution;
            Point3d currentPoint,previousPoint=new Point3d();
            bool first = true;
            // Starting at -1 means the first path gets a mix block unless its own channel is -1.
            int previousChanel=-1;
            double dist;
            double heightAdjust;
            heightAdjust = (nozzle_diameter * depositionScale)/ 2;
            // Extrusion per unit of travel is four times the squared ratio of the scaled nozzle to
            // the filament: 0.20898 with nozzle 0.4, filament 1.75 and scale 1.
            double extrusionPerUnit = 4 * Math.Pow(nozzle_diameter * depositionScale / filament_diameter, 2);

            // Every later write appends, so the file must start empty. File.Delete does not throw
            // when the file is absent.
            File.Delete(ExportPath);

            this.StartCode();

            // E accumulates across all paths and is never reset between them, which matches
            // absolute extrusion.
            IncrementExtrution = 0;
            for (int i=0; i<m_Ppaths.Count; i++)
            {
                currentPoint = m_Ppaths[i][0];
                currentPoint.Z += heightAdjust;

                // first is never cleared, so a mix block is written each time a path's channel
                // differs from the previous path's.
                if (first && previousChanel !=ChanelIDs[i]) this.Mix(ChanelIDs[i]);

                File.AppendAllText(ExportPath,
                                    "G1"+ this.X(currentPoint) + this.Y(currentPoint)+ this.Z(currentPoint)+this.Text<int>("F", mFeedRate) +"; Path "+i.ToS(3)+"\n");
                           
                previousChanel = ChanelIDs[i];
                // The raised first point becomes the start for measuring the first extruding
                // segment.
                previousPoint = currentPoint;

                for (int j=1; j<m_Ppaths[i].Count; j++)
                {
                    currentPoint = m_Ppaths[i][j];
                    
                    currentPoint.Z += heightAdjust;
                    dist = previousPoint.DistanceTo(currentPoint);
                    // Extrusion grows linearly with distance: at the default sizes 10 units of travel
                    // add 2.0898 to E. E is absolute, matching M82 in the start code.
                    IncrementExtrution += extrusionPerUnit * dist;
                    previousPoint = currentPoint;
                    File.AppendAllText(ExportPath,
                                        "G1" + this.X(currentPoint) + this.Y(currentPoint) + this.Z(currentPoint) + this.Text<double>("E",IncrementExtrution) + this.Text<int>("F",dFeedRate) +"\n");
                }

            }
            EndCode();

        }
        /// <summary>
        /// Each helper returns a space, the axis letter, and the coordinate plus adj written with
        /// decimal_precision digits.
        /// </summary>
        private string X(Point3d Pt, double adj = 0)
        {
            return " X" + (Pt.X + adj).ToS(decimal_precision);
        }
        private string Y(Point3d Pt, double adj = 0)
        {
            return " Y" + (Pt.Y + adj).ToS(decimal_precision);
        }
        private string Z(Point3d Pt, double adj = 0)
        {
            return " Z" + (Pt.Z + adj).ToS(decimal_precision);
        }

        private string X(double val)
        {
            return " X" + (val).ToS(decimal_precision);
        }
        private string Y(double val)
        {
            return " Y" + (val).ToS(decimal_precision);
        }
        private string Z(double val)
        {
            return " Z" + (val).ToS(decimal_precision);


        }
        /// <summary>
        /// Writes a space, the command word and the value via ToS(3) for an int or a double. Any
        /// other type yields an empty string, so the word drops out of the line.
        /// </summary>
        private string Text<T>(string command, T item)
        {
            string s = "";
            if (item is double)
            {
                double value = (double)Convert.ChangeType(item, typeof(double));
                s = " " + command + value.ToS(3);
            }
            if (item is int)
            {
                int value = (int)Convert.ChangeType(item, typeof(int));
                s = " " + command + value.ToS(3);
            }
            return s;
            
        }
        /// <summary>
        /// Each read of CurveList builds the curves anew. Paths of fewer than three points use
        /// degree 2.
        /// </summary>
        private void SetCurves()
        {
            Curve C;
            m_Curves.Clear();

            for (int i = 0; i < m_Ppaths.Count; i++)
            {
                int deg = 3;
                if (m_Ppaths[i].Count < 3) deg = 2;
                C = Curve.CreateInterpolatedCurve(m_Ppaths[i], deg);
                m_Curves.Add(C);
            }
        }
        /// <summary>
        /// Appends the fixed header to the export file and also returns it. The header homes, lifts
        /// Z, turns the fan off, and sets absolute positioning and absolute extrusion. It then
        /// heats the bed and tool 0 and zeroes E, so the absolute E values that follow start from
        /// zero.
        /// </summary>
        private List<string> StartCode()
        {
            List<string> m_strStart = new List<string>();

            m_strStart.Add("; Default start code");
            m_strStart.Add("G28; Home extruder ");
            m_strStart.Add("G1 Z15 F100 ");
            m_strStart.Add("M107; Turn off fan ");
            m_strStart.Add("G90; Absolute positioning ");
            m_strStart.Add("M82; Extruder in absolute mode ");
            m_strStart.Add("M190 S50 ");
            m_strStart.Add("; Activate all used extruder ");
            m_strStart.Add("M104 T0 S200 ");
            m_strStart.Add("M140 S50; Enable heated bed ");
            m_strStart.Add("G92 E0; Reset extruder position ");
            m_strStart.Add("; Wait for all used extruders to reach temperature ");
            m_strStart.Add("M109 T0 S200" );
            m_strStart.Add("");
            File.AppendAllLines(ExportPath, m_strStart);

            return m_strStart;
        }
        /// <summary>
        /// Appends the trailer and returns it. The trailer switches to relative moves to pull E
        /// back by 1, turns three tool heaters and the bed off, restores absolute positioning,
        /// zeroes E and disables the steppers. The G1 X0 Y0 Z130 line is written only as a gcode
        /// comment.
        /// </summary>
        private List<string> EndCode()
        {
            List<string> m_strEnd = new List<string>();

            m_strEnd.Add("");
            m_strEnd.Add("; Default end code");
            m_strEnd.Add(";G1 X0 Y0 Z130 ; Get extruder out of way. Uncomment to use!");
            m_strEnd.Add("M107 ; Turn off fan");
            m_strEnd.Add("; Disable all extruder");
            m_strEnd.Add("G91 ; Relative positioning");
            m_strEnd.Add("T0");
            m_strEnd.Add("G1 E-1 ; Reduce filament pressure");
            m_strEnd.Add("M104 T0 S0");
            m_strEnd.Add("M104 T1 S0");
            m_strEnd.Add("M104 T2 S0");
            m_strEnd.Add("G90 ; Absolute positioning");
            m_strEnd.Add("G92 E0 ; Reset extruder position");
            m_strEnd.Add("M140 S0 ; Disable heated bed");
            m_strEnd.Add("M84 ; Turn steppers off" );


            File.AppendAllLines(ExportPath, m_strEnd);
            return m_strEnd;
        }

        /// <summary>
        /// Takes the text after the first ChannelID= in the cell, drops its last character and
        /// parses the rest as an int. For a cell ending in ChannelID=2; the text 2; becomes 2. The
        /// cell must therefore contain ChannelID=, then the number and one more character.
        /// </summary>
        private static int GetID(string str)
        {
            string i = "ChannelID=";
            string sub = str.Substring(str.IndexOf(i) + i.Length);
            sub = sub.Remove(sub.Length - 1);
            return Int32.Parse(sub);
        }
        private static double FeedConvert()
        {
            double Fc = 0.5;  
            return Fc;
        }
        /// <summary>
        /// Picks weights for mixer inputs 0 to 2 from the channel. Channels 0 and 1 give 1, 0, 0;
        /// channel 2 gives 0.5, 0.5, 0; anything above 2 gives 0.6, 0.2, 0.2; a negative channel
        /// leaves all three at 0. The block, headed by a comment naming the channel, sets each
        /// weight with M163 and stores the mix with M164 S0. It is appended to the file and also
        /// returned.
        /// </summary>
        private string  Mix(int IDx =0)
        {

            double l1=0,l2=0,l3=0;
            if (IDx == 0)
            {
                l1 = 1;
                l2 = 0;
                l3 = 0;
            }
            if (IDx == 1)
            {
                l1 = 1;
                l2 = 0;
                l3 = 0;
            }
            if (IDx == 2)
            {
                l1 = 0.5;
                l2 = 0.5;
                l3 = 0;
            }
            if (IDx > 2)
            {
                l1 = 0.6;
                l2 = 0.2;
                l3 = 0.2;
            }
            string str="\n;----------- ChanelID = "+IDx.ToString()+" -----------\n"+
            "M163 S0 P"+l1.ToString(format)+"\n"+
            "M163 S1 P" + l2.ToString(format)+ "\n" +
            "M163 S2 P" + l3.ToString(format)+"\n"+
            "M164 S0\n";
            File.AppendAllText(ExportPath, str);
            return str;
        }
    }
}
