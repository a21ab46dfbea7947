// Stand-in for the Autodesk.AutoCAD.DatabaseServices namespace of AutoCAD's .NET API: an in-memory
// drawing database with the entities, block table and transactions the plug-in uses. A drawing file
// is read in the stand-in's own plain text format, one entity a line:
//   POLYLINE x,y x,y ...      a lightweight polyline
//   POLYLINE2D x,y x,y ...    a 2D polyline with vertex objects
//   POLYLINE3D x,y,z ...      a 3D polyline with vertex objects
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Geometry;

namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OpenMode
    {
        ForRead,
        ForWrite,
        ForNotify,
    }

    public struct ObjectId : IEquatable<ObjectId>
    {
        internal ObjectId(long handle) { Handle = handle; }
        public static ObjectId Null { get { return new ObjectId(0); } }
        public long Handle { get; }
        public bool IsNull { get { return Handle == 0; } }
        public bool Equals(ObjectId other) { return Handle == other.Handle; }
        public override bool Equals(object obj) { return obj is ObjectId && Equals((ObjectId)obj); }
        public override int GetHashCode() { return Handle.GetHashCode(); }
        public override string ToString() { return Handle.ToString(CultureInfo.InvariantCulture); }
    }

    public static class HostApplicationServices
    {
        public static Database WorkingDatabase { get; set; }
    }

    public class DBObject
    {
        public ObjectId ObjectId { get; internal set; }
        public Database Database { get; internal set; }
        internal BlockTableRecord Owner { get; set; }
    }

    public abstract class Entity : DBObject
    {
        public string Layer { get; set; }

        public void SetDatabaseDefaults()
        {
            Layer = "0";
        }

        public virtual Extents3d GeometricExtents
        {
            get { return Extents(Points()); }
        }

        internal abstract IEnumerable<Point3d> Points();

        internal abstract Entity Copy();

        internal static Extents3d Extents(IEnumerable<Point3d> points)
        {
            var p = points.ToList();
            if (p.Count == 0)
                return new Extents3d();
            return new Extents3d(new Point3d(p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z)), new Point3d(p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z)));
        }

        internal static string Format(IEnumerable<Point3d> points, bool z)
        {
            return String.Join(" ", points.Select(p => String.Format(CultureInfo.InvariantCulture, z ? "{0},{1},{2}" : "{0},{1}", p.X, p.Y, p.Z)));
        }
    }

    /// <summary>A lightweight polyline: 2D vertices.</summary>
    public class Polyline : Entity
    {
        readonly List<Point2d> vertices = new List<Point2d>();

        public int NumberOfVertices { get { return vertices.Count; } }

        public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
        {
            vertices.Insert(index, pt);
        }

        public Point3d GetPoint3dAt(int index)
        {
            return new Point3d(vertices[index].X, vertices[index].Y, 0);
        }

        internal override IEnumerable<Point3d> Points() { return vertices.Select(v => new Point3d(v.X, v.Y, 0)); }

        internal override Entity Copy()
        {
            var copy = new Polyline();
            copy.vertices.AddRange(vertices);
            return copy;
        }

        public override string ToString() { return "POLYLINE " + Format(Points(), false); }
    }

    interface IVertexOwner
    {
        IEnumerable<DBObject> VertexObjects { get; }
    }

    /// <summary>A polyline whose vertices are objects of their own, enumerated by id.</summary>
    public abstract class VertexPolyline<TVertex> : Entity, IEnumerable, IVertexOwner where TVertex : DBObject
    {
        internal readonly List<TVertex> Vertices = new List<TVertex>();

        IEnumerable<DBObject> IVertexOwner.VertexObjects { get { return Vertices; } }

        public IEnumerator GetEnumerator()
        {
            return Vertices.Select(v => (object)v.ObjectId).GetEnumerator();
        }
    }

    public class Vertex2d : DBObject
    {
        public Vertex2d(Point3d position, double bulge, double startWidth, double endWidth, double tangent)
        {
            Position = position;
        }

        public Point3d Position { get; set; }
    }

    public class Polyline2d : VertexPolyline<Vertex2d>
    {
        public Point3d VertexPosition(Vertex2d vertex) { return vertex.Position; }

        internal override IEnumerable<Point3d> Points() { return Vertices.Select(v => v.Position); }

        internal override Entity Copy()
        {
            var copy = new Polyline2d();
            copy.Vertices.AddRange(Vertices.Select(v => new Vertex2d(v.Position, 0, 0, 0, 0)));
            return copy;
        }

        public override string ToString() { return "POLYLINE2D " + Format(Points(), false); }
    }

    public class PolylineVertex3d : DBObject
    {
        public PolylineVertex3d(Point3d position) { Position = position; }
        public Point3d Position { get; set; }
    }

    public class Polyline3d : VertexPolyline<PolylineVertex3d>
    {
        internal override IEnumerable<Point3d> Points() { return Vertices.Select(v => v.Position); }

        internal override Entity Copy()
        {
            var copy = new Polyline3d();
            copy.Vertices.AddRange(Vertices.Select(v => new PolylineVertex3d(v.Position)));
            return copy;
        }

        public override string ToString() { return "POLYLINE3D " + Format(Points(), true); }
    }

    /// <summary>An insert of a block definition, placed and scaled.</summary>
    public class BlockReference : Entity
    {
        public BlockReference(Point3d position, ObjectId blockTableRecord)
        {
            Position = position;
            BlockTableRecord = blockTableRecord;
            ScaleFactors = new Scale3d(1, 1, 1);
        }

        public Point3d Position { get; set; }
        public ObjectId BlockTableRecord { get; }
        public Scale3d ScaleFactors { get; set; }

        internal override IEnumerable<Point3d> Points()
        {
            var block = (BlockTableRecord)Database.GetObject(BlockTableRecord);
            return block.Entities.SelectMany(e => e.Points()).Select(p =>
                new Point3d(Position.X + p.X * ScaleFactors.X, Position.Y + p.Y * ScaleFactors.Y, Position.Z + p.Z * ScaleFactors.Z));
        }

        internal override Entity Copy() { return new BlockReference(Position, BlockTableRecord) { ScaleFactors = ScaleFactors }; }

        public override string ToString()
        {
            var block = (BlockTableRecord)Database.GetObject(BlockTableRecord);
            var e = GeometricExtents;
            return String.Format(CultureInfo.InvariantCulture, "BLOCKREFERENCE {0} at {1} scale {2} extents {3} {4}", block.Name, Position, ScaleFactors.X, e.MinPoint, e.MaxPoint);
        }
    }

    /// <summary>A block definition: model space or a block inserted from another drawing.</summary>
    public class BlockTableRecord : DBObject
    {
        public const string ModelSpace = "*Model_Space";
        internal readonly List<Entity> Entities = new List<Entity>();

        public string Name { get; internal set; }

        public ObjectId AppendEntity(Entity entity)
        {
            Database.Register(entity);
            entity.Owner = this;
            Entities.Add(entity);
            return entity.ObjectId;
        }
    }

    public class BlockTable : DBObject
    {
        internal readonly Dictionary<string, BlockTableRecord> Records = new Dictionary<string, BlockTableRecord>(StringComparer.OrdinalIgnoreCase);

        public ObjectId this[string name]
        {
            get { return Records[name].ObjectId; }
        }
    }

    public class Database : IDisposable
    {
        readonly Dictionary<ObjectId, DBObject> objects = new Dictionary<ObjectId, DBObject>();
        long nextHandle = 1;
        readonly BlockTable blockTable;

        public Database(bool buildDefaultDrawing, bool noDocument)
        {
            blockTable = new BlockTable();
            Register(blockTable);
            AddBlock(BlockTableRecord.ModelSpace);
            TransactionManager = new TransactionManager(this);
        }

        public ObjectId BlockTableId { get { return blockTable.ObjectId; } }
        public TransactionManager TransactionManager { get; }
        public string Filename { get; private set; }

        internal Transaction ActiveTransaction { get; set; }

        public BlockTableRecord ModelSpaceRecord { get { return blockTable.Records[BlockTableRecord.ModelSpace]; } }

        internal void Register(DBObject obj)
        {
            obj.ObjectId = new ObjectId(nextHandle++);
            obj.Database = this;
            objects[obj.ObjectId] = obj;
            var owner = obj as IVertexOwner;
            if (owner != null)
                foreach (var v in owner.VertexObjects.ToList())
                    Register(v);
            if (ActiveTransaction != null)
                ActiveTransaction.Added.Add(obj);
        }

        internal void Unregister(DBObject obj)
        {
            objects.Remove(obj.ObjectId);
            var entity = obj as Entity;
            if (entity != null && entity.Owner != null)
                entity.Owner.Entities.Remove(entity);
        }

        internal DBObject GetObject(ObjectId id)
        {
            DBObject obj;
            if (!objects.TryGetValue(id, out obj))
                throw new ArgumentException("No object with the id " + id);
            return obj;
        }

        BlockTableRecord AddBlock(string name)
        {
            var record = new BlockTableRecord { Name = name };
            Register(record);
            blockTable.Records[name] = record;
            return record;
        }

        /// <summary>Reads a drawing in the stand-in's text format into model space.</summary>
        public void ReadDwgFile(string fileName, FileShare mode, bool allowCPConversion, string password)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0 || parts[0].StartsWith("#"))
                    continue;
                var points = parts.Skip(1).Select(p => p.Split(',').Select(c => Double.Parse(c, CultureInfo.InvariantCulture)).ToArray()).ToList();
                Entity entity;
                switch (parts[0].ToUpperInvariant())
                {
                    case "POLYLINE":
                        var pl = new Polyline();
                        foreach (var p in points)
                            pl.AddVertexAt(pl.NumberOfVertices, new Point2d(p[0], p[1]), 0, 0, 0);
                        entity = pl;
                        break;
                    case "POLYLINE2D":
                        var pl2 = new Polyline2d();
                        pl2.Vertices.AddRange(points.Select(p => new Vertex2d(new Point3d(p[0], p[1], 0), 0, 0, 0, 0)));
                        entity = pl2;
                        break;
                    case "POLYLINE3D":
                        var pl3 = new Polyline3d();
                        pl3.Vertices.AddRange(points.Select(p => new PolylineVertex3d(new Point3d(p[0], p[1], p.Length > 2 ? p[2] : 0))));
                        entity = pl3;
                        break;
                    default:
                        throw new InvalidDataException("Unknown entity in " + fileName + ": " + parts[0]);
                }
                ModelSpaceRecord.AppendEntity(entity);
            }
            Filename = fileName;
        }

        /// <summary>Copies the model space of another drawing into a block definition of this one.</summary>
        public ObjectId Insert(string blockName, Database dataBase, bool preserveSourceDatabase)
        {
            BlockTableRecord record;
            if (blockTable.Records.TryGetValue(blockName, out record))
                foreach (var e in record.Entities.ToList())
                    Unregister(e);
            else
                record = AddBlock(blockName);
            foreach (var e in dataBase.ModelSpaceRecord.Entities)
                record.AppendEntity(e.Copy());
            return record.ObjectId;
        }

        /// <summary>Releases the drawing's objects.</summary>
        public void Dispose()
        {
            objects.Clear();
        }

        /// <summary>The model space's entities, one a line with its handle.</summary>
        public IEnumerable<string> List()
        {
            return ModelSpaceRecord.Entities.Select(e => e.ObjectId + " " + e);
        }
    }

    public class TransactionManager
    {
        readonly Database database;

        internal TransactionManager(Database database)
        {
            this.database = database;
        }

        public Transaction StartTransaction()
        {
            var t = new Transaction(database);
            database.ActiveTransaction = t;
            return t;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode, bool openErased)
        {
            return database.GetObject(id);
        }
    }

    /// <summary>Objects added under a transaction stay only if it commits.</summary>
    public class Transaction : IDisposable
    {
        readonly Database database;
        bool done;
        internal readonly List<DBObject> Added = new List<DBObject>();

        internal Transaction(Database database)
        {
            this.database = database;
        }

        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            return database.GetObject(id);
        }

        public void AddNewlyCreatedDBObject(DBObject obj, bool add)
        {
        }

        public void Commit()
        {
            End();
        }

        public void Abort()
        {
            foreach (var obj in Added.AsEnumerable().Reverse())
                database.Unregister(obj);
            End();
        }

        void End()
        {
            done = true;
            Added.Clear();
            if (database.ActiveTransaction == this)
                database.ActiveTransaction = null;
        }

        public void Dispose()
        {
            if (!done)
                Abort();
        }
    }
}
