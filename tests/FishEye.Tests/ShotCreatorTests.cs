/*
 * Tests the shot writer on three triangles seen from a camera at the origin. Each chosen format is
 * written under the camera's shot file name together with a preview icon, and triangles behind the
 * camera are dropped. With no format chosen no file is written, and ReflectX mirrors x across the
 * 1024-pixel image width.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Alviria.Revit.FishEye;
using SnapshotLib.Scene;
using Xunit;
using ZenveRix.FishEye;

namespace FishEye.Tests
{
    public unsafe class ShotCreatorTests
    {
        /// <summary>
        /// A camera at the origin looking along X with Z up, two triangles ahead and one behind.
        /// </summary>
        private static ShotCreator Write(ShotCreator creator)
        {
            Scene3D* scene = Scene3D.Create();
            scene->AddTriangle(10, -1, -1, 10, 1, -1, 10, 0, 1);
            scene->AddTriangle(5, 2, 0, 5, 4, 0, 5, 3, 2);
            // This triangle lies at x = -10, behind a camera looking along +X, so it must not be
            // drawn.
            scene->AddTriangle(-10, -1, -1, -10, 1, -1, -10, 0, 1);
            // The arguments after the scene are the position, view direction and up vector: the
            // origin, +X and +Z.
            Shot* shot = Shot.Create(scene, 0, 0, 0, 1, 0, 0, 0, 0, 1);
            creator.OutputFolder = TestHost.NewFolder();
            creator.OutputFilename = ShotCreator.GetShotFilename("Camera-1");
            creator.setMainShot(shot);
            creator.write();
            // The shot and scene are released after write, in reverse order of creation.
            Shot.Release(shot);
            Scene3D.Release(scene);
            return creator;
        }

        private static string[] Polygons(ShotCreator creator)
        {
            string svg = File.ReadAllText(Path.Combine(creator.OutputFolder, creator.OutputFilename + ".svg"));
            // Captures each polygon's points attribute, in file order.
            return Regex.Matches(svg, "<polygon points=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void EachChosenFormatIsWrittenWithThePreviewAndShowsOnlyWhatIsAhead()
        {
            var creator = Write(new ShotCreator { JPG = true, SVG = true, PDF = true, CreateLayout = true, DocumentTitle = "Tower" });

            string shot = Path.Combine(creator.OutputFolder, "FishEye-Camera-Camera-1");
            // Two polygons: the triangles at x = 10 and x = 5 lie ahead, while the one at x = -10
            // is dropped.
            Assert.Equal(2, Polygons(creator).Length);
            Assert.Contains("Project: Tower", File.ReadAllText(shot + ".svg"));
            Assert.StartsWith("%PDF", File.ReadAllText(shot + ".pdf"));
            using (var jpg = new Bitmap(shot + ".jpg"))
            using (var ico = new Bitmap(shot + ".ico"))
            {
                // The JPG is 1024 pixels wide and the .ico preview 128.
                Assert.Equal(1024, jpg.Width);
                Assert.Equal(128, ico.Width);
            }
        }

        [Fact]
        public void NothingIsWrittenWithoutAFormat()
        {
            var creator = Write(new ShotCreator());

            Assert.Empty(Directory.GetFiles(creator.OutputFolder));
        }

        [Fact]
        public void ReflectXMirrorsTheDrawing()
        {
            string[] plain = Polygons(Write(new ShotCreator { SVG = true }));
            string[] mirrored = Polygons(Write(new ShotCreator { SVG = true, ReflectX = true }));

            // The comparison relies on both runs writing their polygons in the same order.
            for (int i = 0; i < plain.Length; i++)
            {
                // Points are written as x,y pairs separated by spaces, so after splitting on both
                // characters even indexes hold x and odd indexes hold y.
                float[] a = plain[i].Split(' ', ',').Select(float.Parse).ToArray();
                float[] b = mirrored[i].Split(' ', ',').Select(float.Parse).ToArray();
                for (int k = 0; k < a.Length; k += 2)
                {
                    // Mirroring maps x to 1024 - x, so 300 becomes 724, and leaves y unchanged,
                    // within one decimal place.
                    Assert.Equal(1024 - a[k], b[k], 1);
                    Assert.Equal(a[k + 1], b[k + 1], 1);
                }
            }
        }
    }
}
