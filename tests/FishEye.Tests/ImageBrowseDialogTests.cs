/*
 * Tests that the image browse dialog shows one tile per shot name rather than per file, and that
 * its refresh handler scans the folder again.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ObvaTix.Revit.FishEye;
using Xunit;

namespace FishEye.Tests
{
    public class ImageBrowseDialogTests
    {
        [Fact]
        public void OneTilePerShotAndRefreshFindsNewShots()
        {
            string folder = TestHost.NewFolder();
            using (var bitmap = new Bitmap(40, 30))
            {
                bitmap.Save(Path.Combine(folder, "a.jpg"), ImageFormat.Jpeg);
            }
            File.WriteAllText(Path.Combine(folder, "a.svg"), "<svg/>");
            File.WriteAllText(Path.Combine(folder, "b.PDF"), "%PDF");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");

            using (var dialog = new ImageBrowseDialog(folder))
            {
                var tiles = dialog.Controls.Find("flowLayoutPanelMain", true)[0];
                // a.jpg and a.svg share a name and make one tile, b.PDF makes a second despite its
                // upper-case extension, and notes.txt makes none: 2 tiles.
                Assert.Equal(2, tiles.Controls.Count);

                File.WriteAllText(Path.Combine(folder, "c.svg"), "<svg/>");
                // The refresh handler is private, so it is reached through reflection with a null
                // sender and null event arguments.
                typeof(ImageBrowseDialog).GetMethod("buttonRefresh_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dialog, new object[] { null, null });
                Assert.Equal(3, tiles.Controls.Count);
            }
        }
    }
}
