// Stand-in for the Autodesk.AutoCAD.Geometry namespace of AutoCAD's .NET API: points, vectors,
// scales and extents with the arithmetic the plug-in uses.
using System;
using System.Globalization;

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point2d
    {
        public Point2d(double x, double y) { X = x; Y = y; }
        public double X { get; }
        public double Y { get; }
        public override string ToString() { return String.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y); }
    }

    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d operator -(Point3d a, Point3d b) { return new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        /// <summary>
        /// Prints the bare coordinates, as in "1,2,3", while AutoCAD's Point2d and Point3d print
        /// them inside parentheses.
        /// </summary>
        public override string ToString() { return String.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", X, Y, Z); }
    }

    public struct Vector3d : IEquatable<Vector3d>
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Vector3d ZAxis { get { return new Vector3d(0, 0, 1); } }
        public double Length { get { return Math.Sqrt(X * X + Y * Y + Z * Z); } }

        public Vector3d GetNormal()
        {
            double l = Length;
            return l == 0 ? this : new Vector3d(X / l, Y / l, Z / l);
        }

        public double DotProduct(Vector3d v) { return X * v.X + Y * v.Y + Z * v.Z; }
        public bool Equals(Vector3d v) { return X == v.X && Y == v.Y && Z == v.Z; }
        public override bool Equals(object obj) { return obj is Vector3d && Equals((Vector3d)obj); }
        public override int GetHashCode() { return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode(); }
        public static bool operator ==(Vector3d a, Vector3d b) { return a.Equals(b); }
        public static bool operator !=(Vector3d a, Vector3d b) { return !a.Equals(b); }
    }

    public struct Scale3d
    {
        public Scale3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    public struct Extents3d
    {
        public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
        public Point3d MinPoint { get; }
        public Point3d MaxPoint { get; }
    }
}
