using System.Collections.Generic;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace Alviria.Revit.SphericalShotsAPI
{
    /// <summary>
    /// A camera placed in a view. Its element is a generic model DirectShape, a short line from
    /// the position along the direction, marked by its ApplicationId; its ApplicationDataId holds
    /// the options as JSON.
    /// </summary>
    public class Shotpoint
    {
        internal const string ApplicationIdMarker = "Alviria.Revit.SphericalShotsAPI.Shotpoint";

        // Length of the drawn line, in feet.
        private const double ShapeLength = 1.0;

        private Shotpoint(ShotpointCreationOptions options, DirectShape element)
        {
            Options = options;
            Element = element;
        }

        public ShotpointCreationOptions Options { get; }

        public DirectShape Element { get; private set; }

        public ElementId Id { get { return Element == null ? ElementId.InvalidElementId : Element.Id; } }

        public static Shotpoint Create(ShotpointCreationOptions options)
        {
            return new Shotpoint(options, null);
        }

        /// <summary>
        /// Makes the element in the document of the options' view; the caller holds the
        /// transaction. False when the shot point already has its element or has no view.
        /// </summary>
        public bool Build()
        {
            if (Element != null || Options.View == null)
            {
                return false;
            }
            var shape = DirectShape.CreateElement(Options.View.Document, new ElementId(BuiltInCategory.OST_GenericModel));
            shape.ApplicationId = ApplicationIdMarker;
            shape.ApplicationDataId = ShotpointData.Write(Options);
            var end = Options.Position.Add(Options.Direction.Multiply(ShapeLength));
            shape.SetShape(new List<GeometryObject> { Line.CreateBound(Options.Position, end) });
            Element = shape;
            return true;
        }

        /// <summary>
        /// Stores the context file on the element; the caller holds the transaction.
        /// </summary>
        public void SetContextFilepath(string path)
        {
            Options.Context = path;
            Element.ApplicationDataId = ShotpointData.Write(Options);
        }

        /// <summary>
        /// The shot point that a marked element holds.
        /// </summary>
        internal static Shotpoint Read(DirectShape shape)
        {
            var data = JsonConvert.DeserializeObject<ShotpointData>(shape.ApplicationDataId);
            var options = new ShotpointCreationOptions
            {
                View = shape.Document.GetElement(new ElementId(data.ViewId)) as View,
                Name = data.Name,
                Position = ToXYZ(data.Position),
                Direction = ToXYZ(data.Direction),
                ViewUp = ToXYZ(data.ViewUp),
                Projection = data.Projection,
                Context = data.Context ?? string.Empty
            };
            return new Shotpoint(options, shape);
        }

        private static XYZ ToXYZ(double[] v)
        {
            return new XYZ(v[0], v[1], v[2]);
        }

        private class ShotpointData
        {
            public long ViewId;
            public string Name;
            public double[] Position;
            public double[] Direction;
            public double[] ViewUp;
            public int Projection;
            public string Context;

            public static string Write(ShotpointCreationOptions options)
            {
                return JsonConvert.SerializeObject(new ShotpointData
                {
                    ViewId = options.View.Id.Value,
                    Name = options.Name,
                    Position = new[] { options.Position.X, options.Position.Y, options.Position.Z },
                    Direction = new[] { options.Direction.X, options.Direction.Y, options.Direction.Z },
                    ViewUp = new[] { options.ViewUp.X, options.ViewUp.Y, options.ViewUp.Z },
                    Projection = options.Projection,
                    Context = options.Context
                });
            }
        }
    }
}
