using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Alviria.Revit.SphericalShotsAPI
{
    /// <summary>
    /// Finds and deletes the shot points of a document.
    /// </summary>
    public class ShotpointsManager
    {
        private static readonly ShotpointsManager instance_ = new ShotpointsManager();

        private ShotpointsManager()
        {
        }

        public static ShotpointsManager Instance { get { return instance_; } }

        /// <summary>
        /// The shot points made for the view, oldest first, each with its options read back from
        /// its element.
        /// </summary>
        public List<Shotpoint> GetViewShotpoints(Document document, ElementId viewId)
        {
            var shotpoints = new List<Shotpoint>();
            using (var collector = new FilteredElementCollector(document))
            {
                foreach (DirectShape shape in collector.OfClass(typeof(DirectShape)).ToElements())
                {
                    if (shape.ApplicationId != Shotpoint.ApplicationIdMarker)
                    {
                        continue;
                    }
                    Shotpoint shotpoint = Shotpoint.Read(shape);
                    if (shotpoint.Options.View != null && shotpoint.Options.View.Id.Equals(viewId))
                    {
                        shotpoints.Add(shotpoint);
                    }
                }
            }
            shotpoints.Sort((a, b) => a.Id.CompareTo(b.Id));
            return shotpoints;
        }

        /// <summary>
        /// Deletes the shot points' elements; the caller holds the transaction.
        /// </summary>
        public void DeleteShotpoints(Document document, ICollection<ElementId> ids)
        {
            document.Delete(ids);
        }
    }
}
