// Stand-in for Grasshopper's kernel (Grasshopper, the visual programming host inside Rhino 3D):
// components register their inputs and outputs, and the host solves them through IGH_DataAccess.
// Solve is the host's part: the one way the example and the tests run a component. Plain, no canvas.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list }

    /// <summary>
    /// One registered input or output: Type is the kind of data it holds.
    /// </summary>
    public class GH_Param
    {
        public string Name { get; internal set; }
        public string NickName { get; internal set; }
        public GH_ParamAccess Access { get; internal set; }
        public Type Type { get; internal set; }
        public object Default { get; internal set; }
        public bool Optional { get; set; }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool SetData(int index, object data);
        bool SetDataList(int index, IEnumerable data);
        bool SetDataTree(int index, IGH_DataTree tree);
    }

    public abstract class GH_AssemblyInfo
    {
        public abstract string Name { get; }
        public abstract Bitmap Icon { get; }
        public abstract string Description { get; }
        public abstract Guid Id { get; }
        public abstract string AuthorName { get; }
        public abstract string AuthorContact { get; }
    }

    public abstract class GH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
        {
            Name = name;
            NickName = nickname;
            Description = description;
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Inputs));
            RegisterOutputParams(new GH_OutputParamManager(Outputs));
        }

        public string Name { get; }
        public string NickName { get; }
        public string Description { get; }
        public string Category { get; }
        public string SubCategory { get; }
        public List<GH_Param> Inputs { get; } = new List<GH_Param>();
        public List<GH_Param> Outputs { get; } = new List<GH_Param>();

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        // The host never reads it.
        protected virtual Bitmap Icon => null;

        public abstract Guid ComponentGuid { get; }

        /// <summary>
        /// Fixed at 0.001 in this stub; Grasshopper returns the active Rhino document's absolute
        /// tolerance.
        /// </summary>
        public static double DocumentTolerance() => 0.001;
        /// <summary>
        /// Fixed at one degree in radians here, where Grasshopper reads the document's angle
        /// tolerance.
        /// </summary>
        public static double DocumentAngleTolerance() => Math.PI / 180;

        /// <summary>
        /// Solves the component once. inputs[i] is the data of input i (a sequence for a list
        /// input); null, an empty list or a missing entry is no data, and then the registered
        /// default is used. Returns each output's data: the item, a List of object, or the tree.
        /// As in Grasshopper, a required input with neither data nor a default stops the solve:
        /// this throws, naming that input, and the component does not run.
        /// </summary>
        public object[] Solve(params object[] inputs)
        {
            var access = new DataAccess(this, inputs);
            for (int i = 0; i < Inputs.Count; i++)
                if (!Inputs[i].Optional && access.Value(i) == null)
                    throw new InvalidOperationException("Input parameter " + Inputs[i].Name + " failed to collect data");
            SolveInstance(access);
            return access.outputs;
        }

        class DataAccess : IGH_DataAccess
        {
            readonly GH_Component component;
            readonly object[] inputs;
            internal readonly object[] outputs;

            internal DataAccess(GH_Component component, object[] inputs)
            {
                this.component = component;
                this.inputs = inputs;
                outputs = new object[component.Outputs.Count];
            }

            internal object Value(int index)
            {
                object value = index < inputs.Length ? inputs[index] : null;
                bool empty = component.Inputs[index].Access == GH_ParamAccess.list && value is IEnumerable list && !list.GetEnumerator().MoveNext();
                return value == null || empty ? component.Inputs[index].Default : value;
            }

            static T Cast<T>(object value) => value is T t ? t : (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);

            public bool GetData<T>(int index, ref T destination)
            {
                object value = Value(index);
                if (value == null) return false;
                destination = Cast<T>(value);
                return true;
            }

            public bool GetDataList<T>(int index, List<T> list)
            {
                if (!(Value(index) is IEnumerable value)) return false;
                list.Clear();
                list.AddRange(value.Cast<object>().Select(Cast<T>));
                return true;
            }

            public bool SetData(int index, object data) { outputs[index] = data; return true; }

            public bool SetDataList(int index, IEnumerable data)
            {
                outputs[index] = data == null ? new List<object>() : data.Cast<object>().ToList();
                return true;
            }

            public bool SetDataTree(int index, IGH_DataTree tree) { outputs[index] = tree; return true; }
        }

        /// <summary>
        /// Keeps each parameter's name, nickname, access, data type and default.
        /// </summary>
        public abstract class GH_ParamManager
        {
            readonly List<GH_Param> parameters;

            internal GH_ParamManager(List<GH_Param> parameters) { this.parameters = parameters; }

            public GH_Param this[int index] => parameters[index];

            /// <summary>
            /// The description is dropped here, and the Add methods return nothing, where
            /// Grasshopper keeps the description on the parameter and returns the new parameter's
            /// index.
            /// </summary>
            void Add(Type type, string name, string nickname, string description, GH_ParamAccess access, object @default) =>
                parameters.Add(new GH_Param { Type = type, Name = name, NickName = nickname, Access = access, Default = @default });

            public void AddTextParameter(string name, string nickname, string description, GH_ParamAccess access, string @default = null) =>
                Add(typeof(string), name, nickname, description, access, @default);
            public void AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int? @default = null) =>
                Add(typeof(int), name, nickname, description, access, @default);
            public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double? @default = null) =>
                Add(typeof(double), name, nickname, description, access, @default);
            public void AddAngleParameter(string name, string nickname, string description, GH_ParamAccess access, double? @default = null) =>
                Add(typeof(double), name, nickname, description, access, @default);
            public void AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool? @default = null) =>
                Add(typeof(bool), name, nickname, description, access, @default);
            public void AddPointParameter(string name, string nickname, string description, GH_ParamAccess access, Point3d? @default = null) =>
                Add(typeof(Point3d), name, nickname, description, access, @default);
            public void AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(typeof(Curve), name, nickname, description, access, null);
            public void AddSurfaceParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(typeof(NurbsSurface), name, nickname, description, access, null);
            public void AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(typeof(Brep), name, nickname, description, access, null);
            public void AddLineParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(typeof(Line), name, nickname, description, access, null);
            public void AddTransformParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(typeof(Transform), name, nickname, description, access, null);
            public void AddColourParameter(string name, string nickname, string description, GH_ParamAccess access) =>
                Add(typeof(GH_Colour), name, nickname, description, access, null);
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(List<GH_Param> parameters) : base(parameters) { }
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(List<GH_Param> parameters) : base(parameters) { }
        }
    }
}

namespace Grasshopper.Kernel.Types
{
    public class GH_Colour
    {
        readonly Color colour;

        public GH_Colour(Color colour) { this.colour = colour; }

        public override string ToString() => colour.Name;
    }
}
