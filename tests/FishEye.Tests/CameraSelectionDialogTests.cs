/*
 * Tests the camera selection dialog over three shotpoints in one view, the first with a context
 * file. Cameras whose shot file already exists in the output folder start unchecked. Clearing a
 * selected camera's context records that camera as changed, and Make Shots closes the dialog with
 * Yes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alviria.Revit.FishEye;
using Alviria.Revit.SphericalShotsAPI;
using View = Autodesk.Revit.DB.View;
using Xunit;
using ZenveRix.FishEye.SunPath;

namespace FishEye.Tests
{
    public class CameraSelectionDialogTests
    {
        /// <summary>
        /// Places cameras at x = 1, 2 and 3 in a fresh document's active view and returns them as
        /// the manager lists them for that view.
        /// </summary>
        private static System.Collections.Generic.List<Shotpoint> Cameras()
        {
            View view = TestHost.Open(0, 1).ActiveUIDocument.Document.ActiveView;
            ShotpointTests.Place(view, "Camera-1", 1, "/tmp/context.png");
            ShotpointTests.Place(view, "Camera-2", 2);
            ShotpointTests.Place(view, "Camera-3", 3);
            return ShotpointsManager.Instance.GetViewShotpoints(view.Document, view.Id);
        }

        [Fact]
        public void NewShotsLeaveCamerasWithAShotUncheckedAndMakeShotsGivesTheChecked()
        {
            var cameras = Cameras();
            string folder = TestHost.NewFolder();
            // An SVG under the shot file name of Camera-2 marks that camera as already shot, so it
            // should start unchecked.
            File.WriteAllText(Path.Combine(folder, ShotCreator.GetShotFilename("Camera-2") + ".svg"), "<svg/>");

            using (var dialog = new CameraSelectionDialog(cameras, folder))
            {
                DialogResult result = DialogResult.None;
                // While ShowDialog blocks, the timer hands over the form: row 0 (Camera-1) is
                // selected, its context cleared, then Make Shots clicked.
                TestHost.WithForms(() => result = dialog.ShowDialog(), form =>
                {
                    ((ListView)form.Controls.Find("listViewCameras", true)[0]).Items[0].Selected = true;
                    ((Button)form.Controls.Find("buttonClearContext", true)[0]).PerformClick();
                    ((Button)form.Controls.Find("buttonMakeShots", true)[0]).PerformClick();
                });

                Assert.Equal(DialogResult.Yes, result);
                // Camera-2 is missing because its existing shot file left it unchecked.
                Assert.Equal(new[] { "Camera-1", "Camera-3" }, dialog.GetCameras().Select(c => c.Options.Name));
                Assert.Equal(new[] { cameras[0] }, dialog.GetCamerasContextChanged());
                Assert.Equal(string.Empty, cameras[0].Options.Context);
            }
        }

        [Fact]
        public void AllCamerasStartCheckedWithoutAnOutputFolder()
        {
            // With an empty output folder no shot file is found, so all three cameras start
            // checked and no context has changed.
            using (var dialog = new CameraSelectionDialog(Cameras(), string.Empty))
            {
                Assert.Equal(3, dialog.GetCameras().Count);
                Assert.Empty(dialog.GetCamerasContextChanged());
            }
        }
    }
}
