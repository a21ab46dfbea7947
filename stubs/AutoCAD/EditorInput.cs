// Stand-in for the Autodesk.AutoCAD.EditorInput namespace of AutoCAD's .NET API: the command line
// prompts. Each prompt prints its message and reads the answer from standard input: an empty line
// takes the default where the options allow one, "cancel" (or the end of input) cancels. An entity
// is picked as "<handle> x,y[,z]", the handle being the one LIST prints; a point is "x,y[,z]".
using System;
using System.Globalization;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.EditorInput
{
    public enum PromptStatus
    {
        None = 5000,
        Cancel = -5002,
        Error = -5001,
        OK = 5100,
    }

    public class PromptResult
    {
        internal PromptResult(PromptStatus status) { Status = status; }
        public PromptStatus Status { get; }
    }

    public class PromptEntityResult : PromptResult
    {
        internal PromptEntityResult(PromptStatus status, ObjectId id, Point3d picked) : base(status) { ObjectId = id; PickedPoint = picked; }
        public ObjectId ObjectId { get; }
        public Point3d PickedPoint { get; }
    }

    public class PromptPointResult : PromptResult
    {
        internal PromptPointResult(PromptStatus status, Point3d value) : base(status) { Value = value; }
        public Point3d Value { get; }
    }

    public class PromptDoubleResult : PromptResult
    {
        internal PromptDoubleResult(PromptStatus status, double value) : base(status) { Value = value; }
        public double Value { get; }
    }

    public class PromptOptions
    {
        public PromptOptions(string message) { Message = message; }
        public string Message { get; set; }
    }

    public class PromptPointOptions : PromptOptions
    {
        public PromptPointOptions(string message) : base(message) { }
        /// <summary>
        /// BasePoint, UseBasePoint and UseDashedLine are stored but GetPoint never reads them,
        /// whereas AutoCAD draws a rubber-band line from the base point while the user picks.
        /// </summary>
        public Point3d BasePoint { get; set; }
        public bool UseBasePoint { get; set; }
        public bool UseDashedLine { get; set; }
    }

    public class PromptDoubleOptions : PromptOptions
    {
        public PromptDoubleOptions(string message) : base(message) { }
        public double DefaultValue { get; set; }
        public bool UseDefaultValue { get; set; }
    }

    public class Editor
    {
        /// <summary>
        /// Ends every message with a line break, unlike AutoCAD's WriteMessage, which writes the
        /// text exactly as given and adds none.
        /// </summary>
        public void WriteMessage(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>Prints the message and reads an answer; null when cancelled.</summary>
        static string Ask(string message)
        {
            Console.Write(message.TrimStart('\n') + " ");
            string answer = Console.In.ReadLine();
            Console.WriteLine(answer);
            if (answer == null || answer.Trim().Equals("cancel", StringComparison.OrdinalIgnoreCase))
                return null;
            return answer.Trim();
        }

        static bool TryPoint(string text, out Point3d point)
        {
            double[] c = new double[3];
            string[] parts = text.Split(',');
            point = new Point3d();
            if (parts.Length < 2 || parts.Length > 3)
                return false;
            for (int i = 0; i < parts.Length; i++)
                if (!Double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out c[i]))
                    return false;
            point = new Point3d(c[0], c[1], c[2]);
            return true;
        }

        public PromptEntityResult GetEntity(string message)
        {
            while (true)
            {
                string answer = Ask(message);
                if (answer == null)
                    return new PromptEntityResult(PromptStatus.Cancel, ObjectId.Null, new Point3d());
                string[] parts = answer.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                long handle;
                Point3d picked;
                var db = HostApplicationServices.WorkingDatabase;
                if (parts.Length == 2 && Int64.TryParse(parts[0], out handle) && TryPoint(parts[1], out picked)
                    && db.ModelSpaceRecord.Entities.Any(e => e.ObjectId.Handle == handle))
                    return new PromptEntityResult(PromptStatus.OK, db.ModelSpaceRecord.Entities.First(e => e.ObjectId.Handle == handle).ObjectId, picked);
                WriteMessage("Select an entity as: <handle> x,y");
            }
        }

        public PromptPointResult GetPoint(string message)
        {
            return GetPoint(new PromptPointOptions(message));
        }

        public PromptPointResult GetPoint(PromptPointOptions options)
        {
            while (true)
            {
                string answer = Ask(options.Message);
                if (answer == null)
                    return new PromptPointResult(PromptStatus.Cancel, new Point3d());
                if (answer.Length == 0)
                    return new PromptPointResult(PromptStatus.None, new Point3d());
                Point3d point;
                if (TryPoint(answer, out point))
                    return new PromptPointResult(PromptStatus.OK, point);
                WriteMessage("Point as: x,y[,z]");
            }
        }

        public PromptDoubleResult GetDouble(PromptDoubleOptions options)
        {
            while (true)
            {
                string answer = Ask(options.Message);
                if (answer == null)
                    return new PromptDoubleResult(PromptStatus.Cancel, 0);
                if (answer.Length == 0)
                    return options.UseDefaultValue ? new PromptDoubleResult(PromptStatus.OK, options.DefaultValue) : new PromptDoubleResult(PromptStatus.None, 0);
                double value;
                if (Double.TryParse(answer, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                    return new PromptDoubleResult(PromptStatus.OK, value);
                WriteMessage("Requires a number.");
            }
        }
    }
}
