using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alviria.Revit.FishEye;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

// Static state (the logger, the language, Revit's stand-in) and modal windows: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FishEye.Tests
{
    /// <summary>
    /// Revit's part for the tests: a stand-in document open in a stand-in session, and a hand on
    /// the modal windows that the add-in opens.
    /// </summary>
    internal static class TestHost
    {
        public static string AssemblyFolder
        {
            get { return Path.GetDirectoryName(typeof(MainCfg).Assembly.Location); }
        }

        /// <summary>
        /// A document whose active view holds the masses and the other elements with geometry,
        /// and elements without geometry and with empty geometry.
        /// </summary>
        public static UIApplication Open(int masses, int others, int withoutGeometry = 0, int emptyGeometry = 0)
        {
            var document = new Document();
            document.ActiveView = document.Add(new Autodesk.Revit.DB.View { Name = "{3D}" });
            for (int i = 0; i < masses; i++)
            {
                document.Add(new FamilyInstance { Category = new Category(BuiltInCategory.OST_Mass), Geometry = Triangle(i) });
            }
            for (int i = 0; i < others; i++)
            {
                document.Add(new Element { Geometry = Triangle(i) });
            }
            for (int i = 0; i < withoutGeometry; i++)
            {
                document.Add(new Element());
            }
            for (int i = 0; i < emptyGeometry; i++)
            {
                document.Add(new Element { Geometry = new GeometryElement(new GeometryObject[0]) });
            }
            return new UIApplication(new UIDocument(document));
        }

        public static GeometryElement Triangle(double x)
        {
            var face = new Face(new XYZ(x, 0, 0), new XYZ(x + 1, 0, 0), new XYZ(x, 1, 0));
            return new GeometryElement(new GeometryObject[] { new Solid(face) });
        }

        /// <summary>
        /// Runs the call; each form it opens (a message box, a dialog) is handed to onOpen, which
        /// closes it by default, from a timer on this thread's message loop.
        /// </summary>
        public static void WithForms(Action call, Action<Form> onOpen = null)
        {
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        (onOpen ?? (f => f.Close()))(form);
                    }
                };
                timer.Start();
                call();
            }
        }

        public static string[] LogLines()
        {
            string log = Path.Combine(MainCfg.Instance.LogFolder, DateTime.Now.ToString("dd_MM_yy") + "-log.txt");
            return File.ReadAllLines(log);
        }

        public static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }
    }
}
