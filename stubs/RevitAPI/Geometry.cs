// Stand-in for Revit (Autodesk.Revit.DB geometry): points, vectors and the geometry objects
// that the add-in reads, with plain bodies. Not Autodesk's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    /// <summary>
    /// Plain imitations of Revit geometry for the add-in to read; UV keeps neither coordinate,
    /// unlike Revit's UV, which exposes U and V.
    /// </summary>
    public class UV
    {
        public UV(double u, double v)
        {
        }
    }

    public class XYZ
    {
        public static readonly XYZ BasisY = new XYZ(0, 1, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public XYZ Add(XYZ source) { return new XYZ(X + source.X, Y + source.Y, Z + source.Z); }

        public XYZ Subtract(XYZ source) { return new XYZ(X - source.X, Y - source.Y, Z - source.Z); }

        public XYZ Multiply(double value) { return new XYZ(X * value, Y * value, Z * value); }

        public XYZ Negate() { return Multiply(-1); }

        public double DotProduct(XYZ source) { return X * source.X + Y * source.Y + Z * source.Z; }

        public XYZ CrossProduct(XYZ source)
        {
            return new XYZ(Y * source.Z - Z * source.Y, Z * source.X - X * source.Z, X * source.Y - Y * source.X);
        }

        public double GetLength() { return Math.Sqrt(DotProduct(this)); }

        public XYZ Normalize() { return Multiply(1.0 / GetLength()); }

        public double AngleTo(XYZ source)
        {
            double cos = DotProduct(source) / (GetLength() * source.GetLength());
            return Math.Acos(Math.Max(-1.0, Math.Min(1.0, cos)));
        }
    }

    public abstract class GeometryObject
    {
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        private readonly List<GeometryObject> objects_;

        /// <summary>Stand-in: a geometry element holding the given objects.</summary>
        public GeometryElement(IEnumerable<GeometryObject> objects)
        {
            objects_ = objects.ToList();
        }

        public IEnumerator<GeometryObject> GetEnumerator() { return objects_.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class GeometryInstance : GeometryObject
    {
        private readonly GeometryElement geometry_;

        /// <summary>Stand-in: an instance whose geometry is already placed in model space.</summary>
        public GeometryInstance(GeometryElement geometry)
        {
            geometry_ = geometry;
        }

        public GeometryElement GetInstanceGeometry() { return geometry_; }
    }

    public class Line : GeometryObject
    {
        /// <summary>
        /// The end points are dropped and no short-curve check is made, unlike Revit, which keeps
        /// them and throws for points too close together.
        /// </summary>
        public static Line CreateBound(XYZ end0, XYZ end1) { return new Line(); }
    }

    public class MeshTriangle
    {
        private readonly XYZ[] vertices_;

        internal MeshTriangle(XYZ a, XYZ b, XYZ c)
        {
            vertices_ = new[] { a, b, c };
        }

        public XYZ get_Vertex(int index) { return vertices_[index]; }
    }

    public class Mesh : GeometryObject
    {
        private readonly List<MeshTriangle> triangles_ = new List<MeshTriangle>();

        /// <summary>Stand-in: a mesh of triangles given as three points each.</summary>
        public Mesh(params XYZ[][] triangles)
        {
            foreach (var t in triangles)
            {
                triangles_.Add(new MeshTriangle(t[0], t[1], t[2]));
            }
        }

        public int NumTriangles { get { return triangles_.Count; } }

        public MeshTriangle get_Triangle(int index) { return triangles_[index]; }
    }

    /// <summary>Stand-in: a planar face bounded by a convex polygon.</summary>
    public class Face : GeometryObject
    {
        private readonly XYZ[] vertices_;

        public Face(params XYZ[] vertices)
        {
            vertices_ = vertices;
        }

        public XYZ ComputeNormal(UV point)
        {
            // The point is ignored: the normal comes from the first three vertices, by a
            // right-hand cross product.
            return vertices_[1].Subtract(vertices_[0]).CrossProduct(vertices_[2].Subtract(vertices_[0])).Normalize();
        }

        public Mesh Triangulate()
        {
            var triangles = new List<XYZ[]>();
            for (int i = 1; i + 1 < vertices_.Length; i++)
            {
                triangles.Add(new[] { vertices_[0], vertices_[i], vertices_[i + 1] });
            }
            return new Mesh(triangles.ToArray());
        }
    }

    public class Solid : GeometryObject
    {
        public Solid(params Face[] faces)
        {
            Faces = faces.ToList();
        }

        public IList<Face> Faces { get; }
    }
}
