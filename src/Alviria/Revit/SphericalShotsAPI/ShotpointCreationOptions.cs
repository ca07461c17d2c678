using Autodesk.Revit.DB;

namespace Alviria.Revit.SphericalShotsAPI
{
    /// <summary>
    /// What a shot point is made from: the view it belongs to and its camera.
    /// </summary>
    public class ShotpointCreationOptions
    {
        public View View { get; set; }
        public XYZ Position { get; set; }
        public XYZ Direction { get; set; }
        public XYZ ViewUp { get; set; }
        public int Projection { get; set; }
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// The context image file drawn under the shot; empty when none.
        /// </summary>
        public string Context { get; set; } = string.Empty;
    }
}
