/*
 * Tests the shotpoint manager: shotpoints are listed per view in creation order with the options
 * they were built with, and deleting some leaves the rest, including a context path set later.
 * Place is shared with the dialog tests and creates one built shotpoint inside its own committed
 * transaction.
 */
using System.Collections.Generic;
using System.Linq;
using Alviria.Revit.SphericalShotsAPI;
using Autodesk.Revit.DB;
using Xunit;

namespace FishEye.Tests
{
    public class ShotpointTests
    {
        /// <summary>
        /// Places a shotpoint at (x, 2, 3) looking along Z with Y up; x lets the tests tell
        /// shotpoints apart.
        /// </summary>
        internal static Shotpoint Place(View view, string name, double x, string context = "")
        {
            // Creation runs inside a started transaction, and Build must succeed before Commit.
            var transaction = new Transaction(view.Document, "Shotpoints creation/updating");
            transaction.Start();
            var shotpoint = Shotpoint.Create(new ShotpointCreationOptions
            {
                View = view, Position = new XYZ(x, 2, 3), Direction = XYZ.BasisZ, ViewUp = XYZ.BasisY,
                Projection = 1, Name = name, Context = context
            });
            Assert.True(shotpoint.Build());
            transaction.Commit();
            return shotpoint;
        }

        [Fact]
        public void ShotpointsComeBackPerViewOldestFirstWithTheirOptions()
        {
            Document document = TestHost.Open(0, 1).ActiveUIDocument.Document;
            View first = document.ActiveView;
            // A second view gets a camera with the same name, showing that shotpoints are listed
            // per view.
            View second = document.Add(new View { Name = "Level 1" });
            Place(first, "Camera-1", 1);
            Place(second, "Camera-1", 4);
            Place(first, "Camera-2", 7);

            // Only the first view's two cameras come back, oldest first.
            List<Shotpoint> shotpoints = ShotpointsManager.Instance.GetViewShotpoints(document, first.Id);

            Assert.Equal(new[] { "Camera-1", "Camera-2" }, shotpoints.Select(s => s.Options.Name));
            ShotpointCreationOptions options = shotpoints[0].Options;
            Assert.Equal(first.Id, options.View.Id);
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, new[] { options.Position.X, options.Position.Y, options.Position.Z });
            Assert.Equal(1.0, options.Direction.Z);
            Assert.Equal(1.0, options.ViewUp.Y);
            Assert.Equal(1, options.Projection);
            Assert.Equal(string.Empty, options.Context);
            // The second view's only camera is the one placed at x = 4.
            Assert.Equal(4.0, ShotpointsManager.Instance.GetViewShotpoints(document, second.Id).Single().Options.Position.X);
        }

        [Fact]
        public void DeletingSomeLeavesTheOthersAndTheContextFileIsKeptOnTheElement()
        {
            Document document = TestHost.Open(0, 1).ActiveUIDocument.Document;
            View view = document.ActiveView;
            // The select index gives the positions 0, 1 and 2.
            var ids = new[] { "Camera-1", "Camera-2", "Camera-3" }.Select((name, i) => Place(view, name, i).Id).ToList();

            var transaction = new Transaction(document, "Remove shotpoints");
            transaction.Start();
            // Deletes the first and third while Camera-2 stays; its context path is set in the
            // same transaction.
            ShotpointsManager.Instance.DeleteShotpoints(document, new LinkedList<ElementId>(new[] { ids[0], ids[2] }));
            ShotpointsManager.Instance.GetViewShotpoints(document, view.Id).Single().SetContextFilepath("/tmp/context.png");
            transaction.Commit();

            // Reading the shotpoint back after the commit shows that the context path is stored on
            // the element.
            Shotpoint left = ShotpointsManager.Instance.GetViewShotpoints(document, view.Id).Single();
            Assert.Equal("Camera-2", left.Options.Name);
            Assert.Equal("/tmp/context.png", left.Options.Context);
        }
    }
}
