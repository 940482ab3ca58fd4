// The start: does Grasshopper's part for the plug-in, and nothing more, on the stand-ins in stubs/.
// No arguments: loads the plug-in, prints its name and id and lists its components.
// A component (its Name, or its class's full name where two share a Name) and Name=value inputs:
// creates it, solves it once and prints each output's items, one a line.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Rhino.Geometry;

static class Program
{
    static int Main(string[] args)
    {
        var plugin = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GrasshopperProjects.dll"));
        var info = (GH_AssemblyInfo)Activator.CreateInstance(plugin.GetTypes().First(t => typeof(GH_AssemblyInfo).IsAssignableFrom(t)));
        var components = plugin.GetTypes()
            .Where(t => typeof(GH_Component).IsAssignableFrom(t) && !t.IsAbstract)
            .Select(t => (GH_Component)Activator.CreateInstance(t)).ToList();

        if (args.Length == 0)
        {
            Console.WriteLine(info.Name + " " + info.Id);
            foreach (var c in components)
                Console.WriteLine(string.Join("\t", c.Name, c.NickName, c.Category, c.GetType().FullName));
            return 0;
        }

        var found = components.Where(c => c.GetType().FullName == args[0] || c.Name == args[0]).ToList();
        if (found.Count != 1)
        {
            Console.Error.WriteLine(found.Count == 0 ? "No component " + args[0] : args[0] + " names several components: give the class's full name");
            return 2;
        }
        var component = found[0];

        var inputs = new object[component.Inputs.Count];
        foreach (var arg in args.Skip(1))
        {
            int eq = arg.IndexOf('=');
            string key = eq < 0 ? arg : arg.Substring(0, eq);
            int index = component.Inputs.FindIndex(p => p.Name == key || p.NickName == key);
            if (eq < 0 || index < 0)
            {
                Console.Error.WriteLine("No input " + key + " on " + component.Name);
                return 2;
            }
            var param = component.Inputs[index];
            string value = arg.Substring(eq + 1);
            inputs[index] = param.Access == GH_ParamAccess.list
                ? value.Split(';').Select(item => Parse(param.Type, item)).ToList()
                : Parse(param.Type, value);
        }

        object[] outputs;
        try
        {
            outputs = component.Solve(inputs);
        }
        catch (InvalidOperationException e)
        {
            Console.Error.WriteLine(e.Message);
            return 1;
        }

        for (int i = 0; i < outputs.Length; i++)
        {
            Console.WriteLine(component.Outputs[i].Name + ":");
            if (outputs[i] is IGH_DataTree tree)
            {
                foreach (var path in tree.Paths)
                    foreach (var item in tree.Branch(path)) Console.WriteLine("  " + path + " " + Show(item));
            }
            else if (outputs[i] is IList list)
            {
                foreach (var item in list) Console.WriteLine("  " + Show(item));
            }
            else if (outputs[i] != null)
            {
                Console.WriteLine("  " + Show(outputs[i]));
            }
        }
        return 0;
    }

    static string Show(object item) => string.Format(CultureInfo.InvariantCulture, "{0}", item);

    /// <summary>
    /// A point is x,y,z; a curve is its points separated by spaces, made into a polyline curve.
    /// </summary>
    static object Parse(Type type, string text)
    {
        if (type == typeof(Point3d)) return Point(text);
        if (type == typeof(Curve)) return new PolylineCurve(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(Point));
        if (type == typeof(string)) return text;
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    static Point3d Point(string text)
    {
        var xyz = text.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
        return new Point3d(xyz[0], xyz[1], xyz[2]);
    }
}
