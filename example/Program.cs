// Does Revit's part for the add-in on the Revit stand-in: reads FishEye.addin, starts the
// application class named there, opens a stand-in document and pushes a ribbon button.
// Usage: FishEyeHost.exe <button name> <mass family instances> <other elements with geometry>
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

internal static class Program
{
    private static int Main(string[] args)
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        XElement addIn = XDocument.Load(Path.Combine(folder, "FishEye.addin")).Root.Element("AddIn");
        Assembly assembly = Assembly.LoadFrom(Path.Combine(folder, (string)addIn.Element("Assembly")));
        var application = (IExternalApplication)assembly.CreateInstance((string)addIn.Element("FullClassName"));
        var controlledApplication = new UIControlledApplication();
        try
        {
            // A failed start is only reported. The run goes on with whatever ribbon items were
            // made before the throw.
            application.OnStartup(controlledApplication);
        }
        catch (Exception e)
        {
            Console.WriteLine("Failed to initialize the application \"{0}\": {1}", (string)addIn.Element("Name"), e.GetBaseException().Message);
        }

        var document = new Document { Title = "FishEyeHost" };
        // The view is added first, so it takes id 1 and the elements below start at id 2.
        document.ActiveView = document.Add(new View { Name = "{3D}" });
        int masses = int.Parse(args[1]);
        int others = int.Parse(args[2]);
        for (int i = 0; i < masses + others; i++)
        {
            // The first masses elements are mass family instances and the rest are plain elements.
            // With arguments Camera 2 3, ids 2 and 3 are masses and ids 4 to 6 are not.
            Element element = i < masses ? new FamilyInstance { Category = new Category(BuiltInCategory.OST_Mass) } : new Element();
            // Each element is one triangle a unit wide, moved i units along X, so no two overlap.
            var face = new Face(new XYZ(i, 0, 0), new XYZ(i + 1, 0, 0), new XYZ(i, 1, 0));
            element.Geometry = new GeometryElement(new GeometryObject[] { new Solid(face) });
            document.Add(element);
        }
        var uiApplication = new UIApplication(new UIDocument(document));

        PushButton button = controlledApplication.GetRibbonPanels().SelectMany(p => p.GetItems()).OfType<PushButton>()
            .First(b => b.Name == args[0]);
        try
        {
            var command = (IExternalCommand)Assembly.LoadFrom(button.AssemblyName).CreateInstance(button.ClassName);
            string message = string.Empty;
            Result result = command.Execute(new ExternalCommandData(uiApplication), ref message, new ElementSet());
            Console.WriteLine("{0}: {1}", button.ItemText, result);
        }
        catch (Exception e)
        {
            Console.WriteLine("Command failed for \"{0}\": {1}", button.ClassName, e.GetBaseException().Message);
            return 1;
        }
        return 0;
    }
}
