/*
 * Grasshopper component that orders a set of curves by chaining shortest routes between their end
 * indices, runs several trials and outputs the cheapest one. Each curve contributes two indices,
 * so n curves give indices 0 to 2n-1. A single Paths object built from the curves supplies the
 * cost matrix and line arrays to every trial. Within a trial, each leg is solved by a fresh
 * Dijkstra over that matrix, appended to the order and removed from the pool of remaining indices.
 * ResetChanges is called after each trial's lines are read and before the next trial begins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino;
using System.Drawing;
using Extensions;
using Grasshopper.Kernel.Types;

namespace Ordering
{
    public class Graph : GH_Component

    {
        Random random = new Random();
        /// <summary>
        /// Costs at or above this value count as expensive links: Dijkstra skips them on the first
        /// attempt and GetColour paints them red.
        /// </summary>
        const int million = 1000000;
        static GH_Colour red = new GH_Colour(Color.Red);
        static GH_Colour green = new GH_Colour(Color.Green);
        static GH_Colour blue = new GH_Colour(Color.Blue);
        public Graph()
          : base("Graph", "Nickname", "Description", "Category", "Subcategory")
        {
        }


        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddCurveParameter("Curves", "C", "", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Iteration", "I", "", GH_ParamAccess.item);
            // Optional flat list of index pairs (from, to, from, to, ...) that replaces random
            // selection.
            pManager.AddIntegerParameter("OptionalPath", "O", "", GH_ParamAccess.list);
            pManager[1].Optional = true;
            pManager[2].Optional = true;
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddCurveParameter("Ordered Curves", "OC", "", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Order", "O", "", GH_ParamAccess.list);
            pManager.AddLineParameter("Paths", "P", "", GH_ParamAccess.list);
            pManager.AddLineParameter("Remeaining Paths", "Remains", "", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Cost", "C", "", GH_ParamAccess.list);
            pManager.AddIntegerParameter("pathList", "p", "", GH_ParamAccess.list);
            pManager.AddColourParameter("colours", "Clr", "", GH_ParamAccess.list);


        }



        protected override void SolveInstance(IGH_DataAccess DA)
        {

            List<Curve> crvs = new List<Curve>();
            List<Point3d> points = new List<Point3d>();


            List<List<int>> orderList = new List<List<int>>();
            List<List<Line>> pathList = new List<List<Line>>();
            List<List<Line>> remainList = new List<List<Line>>();
            List<GH_Colour> clrList = new List<GH_Colour>();
            List<List<GH_Colour>> clrList2 = new List<List<GH_Colour>>();

            List<int> shortestPath = new List<int>();
            List<int> path;
            List<int> remainalbe = new List<int>();
            List<int> costList = new List<int>();
            bool useOptionalPath = false;
            int amount = 1;
            List<int> pathPoints = new List<int>();
            List<int> optinalPath = new List<int>();

            DA.GetDataList(0, crvs);
            // When no Iteration value, or one below 1, arrives, a single trial is run.
            if (DA.GetData(1, ref amount) && amount > 0) { }
            else { amount = 1; }
            // Any supplied OptionalPath switches every trial to the given pairs instead of random
            // picks.
            if (DA.GetDataList(2, optinalPath)) { useOptionalPath = true; }
            crvs.Reparameterize();


            int count = 0;

            

            // Built once and shared by all trials; ExcludeLines, BackUp and ResetChanges act on it
            // during and between trials.
            Paths paths = new Paths(crvs, true);


            // Each pass is one trial, and the trial with the lowest intersectCost is the one
            // output.
            for (int x = 0; x < amount; x++)
            {

                remainalbe = IndexList(crvs);
                path = new List<int>() { };
                shortestPath = new List<int>();

                clrList = new List<GH_Colour>();

                int intersectCost = 0;
                count = 0;
                int pathcount=0;




                // The million cap bounds the loop. The normal exits are the breaks on exhausted
                // pairs, on a missing previous route, or on an empty remaining pool.
                while (count < million)
                {
                    int from = 0;
                    int to = 0;

                    if (useOptionalPath)
                    {
                        
                        // Stops when fewer than two values are left for the next pair. Example:
                        // five values give pairs (0,1) and (2,3); at pathcount 2, 5 >= 5 ends the
                        // loop and the fifth value is ignored.
                        if((pathcount*2)+1 >= optinalPath.Count()) 
                        {
                            break;
                        }
                        from = optinalPath[2 * pathcount];
                        to = optinalPath[2 * pathcount + 1];
                        pathcount++;

                    }
                    else 
                    {
                        // randomSelect removes the chosen index from remainalbe, so on the first
                        // leg from and to are two distinct indices.
                        to = randomSelect(remainalbe, ref remainalbe);
                        
                        if (count == 0)
                            from = randomSelect(remainalbe, ref remainalbe);
                        else
                        {
                            // Later legs start from the last index reached, chaining the routes
                            // together.
                            if (shortestPath.Count > 0)
                                from = shortestPath.Last();
                            else                     
                               
                            {
                                break;
                            }
                        }


                    } 

                    // pathPoints is declared outside the trial loop, so it collects the legs of
                    // every trial and not only the one that is output.
                    pathPoints.Add(from);
                    pathPoints.Add(to);

                    // From the second leg on, the indices already in the order are passed to
                    // ExcludeLines before the matrix is read.
                    if (count > 0) paths.ExcludeLines(shortestPath);
                    Dijkstra dijkstra = new Dijkstra(crvs.Count * 2, paths.GetDistance);

                    path = dijkstra.FindShortestPath(from, to);

                    // An empty path means there is no route with costs below a million. The search
                    // is repeated with those costly edges allowed, and BackUp is called on paths
                    // if that also finds nothing.
                    if (path.Count < 1)
                    {
                        dijkstra = new Dijkstra(crvs.Count * 2, paths.GetDistance, true);
                        path = dijkstra.FindShortestPath(from, to);

                        if (path.Count < 1)
                        {
                            paths.BackUp();
                        }



                    }
                    // Only routes of two or more nodes add their Dijkstra cost to intersectCost.
                    if (path.Count > 1)
                        intersectCost += dijkstra.GetDistance;

                    path.AddCurveEnds(count == 0);

                    // One colour per path node, judged by the cost of the step into that node.
                    clrList.AddRange(GetColour(paths.GetDistance, path, from));

                    shortestPath.AddRange(path);
                    // Extension overload that takes the whole path and drops the visited indices
                    // from the pool.
                    remainalbe.RemoveAt(path);
                    

                    count++;
                    if (remainalbe.Count < 1)
                    {                        
                        break;
                    }

                }

                costList.Add(intersectCost);

                Line[,] lines = paths.GetLines;
                Line[,] remainlines = paths.GetRemainingLines;

                orderList.Add(shortestPath);
                clrList2.Add(clrList);
                pathList.Add(SetLines(lines));
                remainList.Add(SetLines(remainlines));

                paths.ResetChanges();
            }


            // IndexOf returns the first minimum, so ties go to the earliest trial. At least one
            // trial always runs, so costList is never empty.
            int minAmount = costList.IndexOf(costList.Min());

            DA.SetDataList(0, crvs);
            DA.SetDataList(1, orderList[minAmount]);
            DA.SetDataList(2, pathList[minAmount]);
            DA.SetDataList(3, remainList[minAmount]);
            // The costs of all trials are output, not just the chosen one.
            DA.SetDataList(4, costList);
            DA.SetDataList(5, pathPoints);
            DA.SetDataList(6, clrList2[minAmount]);



        }

        /// <summary>
        /// Unfilled matrix slots hold the default zero-length line at the origin and are left out;
        /// the remaining lines are flattened in array order.
        /// </summary>
        private List<Line> SetLines(Line[,] lines)
        {
            List<Line> filterLines = new List<Line>();

            foreach (var item in lines)
            {
                if (item != new Line(0, 0, 0, 0, 0, 0))
                {
                    filterLines.Add(item);
                }


            }

            return filterLines;
        }


        /// <summary>
        /// Builds 0 to 2n-1, two indices per curve, as the starting pool of each trial. Example: 3
        /// curves give 0 to 5.
        /// </summary>
        private List<int> IndexList(List<Curve> crv)
        {
            List<int> Index = new List<int>();
            for (int i = 0; i < crv.Count * 2; i++)
            {
                Index.Add(i);
            }
            return Index;
        }


        /// <summary>
        /// Colours each path node by the matrix cost from its predecessor, using from for the first
        /// node. A cost of 1 is green, 0 and other costs below a million are blue, and a million or
        /// more is red. Example: costs 1, 7 and 1000000 give green, blue and red.
        /// </summary>
        private List<GH_Colour> GetColour(int[,] distances, List<int> path, int from)
        {
            List<GH_Colour> colors = new List<GH_Colour>();

            for (int i = 0; i < path.Count; i++)
            {
                int distance = 0;
                
                if (i == 0)
                    distance = distances[path[i], from];
                else
                    distance = distances[path[i], path[i - 1]];

                if (distance < million || distance ==0)
                {
                    if (distance == 1)
                        colors.Add(green);
                    else colors.Add(blue);
                }
                else colors.Add(red);
            }

            return colors;
        }


        private List<NurbsSurface> SetPlanes(List<List<NurbsSurface>> planes)
        {
            List<NurbsSurface> surfaces = new List<NurbsSurface>();
            for (int i = 0; i < planes.Count; i++)
            {
                for (int j = 0; j < planes[i].Count; j++)
                {
                    if (!(planes[i][j] == null))
                        surfaces.Add(planes[i][j]);
                }


            }
            return surfaces;
        }

        /// <summary>
        /// Picks an element uniformly at random and removes it from liste itself. yeniliste is set
        /// to that same list, so the caller's variable keeps pointing at the shortened list.
        /// </summary>
        private int randomSelect(List<int> liste, ref List<int> yeniliste)
        {

            int index = random.Next(liste.Count);
            int result = liste[index];
            liste.RemoveAt(index);
            yeniliste = liste;


            return result;
        }

        protected override System.Drawing.Bitmap Icon
        {
            get
            {
                string userName = System.Environment.UserName;
                // The icon is loaded from the current user's local file path on every access;
                // without the file there is no icon.
                string iconPath = "C:\\Users\\" + userName + "\\source\\repos\\GrasshopperProjects\\GrasshopperProjects\\graph2d.png";
                if (!System.IO.File.Exists(iconPath)) return null;
                using (Image image = Image.FromFile(iconPath))
                {
                    return new Bitmap(image);
                }
            }
        }


        /// <summary>
        /// Grasshopper identifies the component by this value in saved files.
        /// </summary>
        public override Guid ComponentGuid
        {
            get { return new Guid("d118f03e-d8c3-496d-a8ed-f1ac3c1082c2"); }
        }
    }
}
