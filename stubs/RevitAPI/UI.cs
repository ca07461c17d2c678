// Stand-in for Revit (Autodesk.Revit.UI): the application, ribbon, external events, commands,
// dockable panes and picks that the add-in calls, with plain in-memory bodies. Not Autodesk's
// code. The host (a test or the example) builds a UIApplication around a stand-in document.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    /// <summary>
    /// Imitations of the Revit UI layer driven by the host: picks come from a queue, external
    /// events run at once, and ribbon and dockable-pane state sits in plain collections.
    /// </summary>
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face }

    public class Selection
    {
        /// <summary>Stand-in: the picks the user will make, in order.</summary>
        public Queue<Reference> Picks { get; } = new Queue<Reference>();

        public Reference PickObject(ObjectType objectType, string statusPrompt)
        {
            // The object type and prompt are ignored and the queued reference is returned as is;
            // an empty queue stands for the user cancelling, which Revit signals with this
            // exception.
            if (Picks.Count == 0)
            {
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            }
            return Picks.Dequeue();
        }
    }
}

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
        }

        public Document Document { get; }

        public Selection.Selection Selection { get; } = new Selection.Selection();
    }

    public class UIApplication
    {
        internal static UIApplication Active;

        /// <summary>Stand-in: the running Revit session with this document open and active.</summary>
        public UIApplication(UIDocument activeUIDocument)
        {
            ActiveUIDocument = activeUIDocument;
            Active = this;
        }

        public UIDocument ActiveUIDocument { get; }

        public ApplicationServices.Application Application { get; } = new ApplicationServices.Application();

        public DockablePane GetDockablePane(DockablePaneId id)
        {
            // Only panes registered through RegisterDockablePane are found; a built-in id such as
            // ProjectBrowser throws KeyNotFoundException, while Revit provides its built-in panes.
            return DockablePane.Registered[id.Guid];
        }
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public class ExternalCommandData
    {
        public ExternalCommandData(UIApplication application)
        {
            Application = application;
        }

        public UIApplication Application { get; }
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);

        string GetName();
    }

    public class ExternalEvent
    {
        private readonly IExternalEventHandler handler_;

        private ExternalEvent(IExternalEventHandler handler)
        {
            handler_ = handler;
        }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            return new ExternalEvent(handler);
        }

        /// <summary>Stand-in: runs the handler at once with the active application.</summary>
        public void Raise()
        {
            // Unlike Revit, which queues the request and calls the handler later when idle, the
            // handler runs here synchronously inside Raise.
            handler_.Execute(UIApplication.Active);
        }
    }

    public class DockablePaneId
    {
        public DockablePaneId(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; }
    }

    public static class DockablePanes
    {
        public static class BuiltInDockablePanes
        {
            public static DockablePaneId ProjectBrowser { get; } =
                new DockablePaneId(new Guid("{B2EE3EDB-7A4E-4B8B-B9F4-9D0E2B1A7F01}"));
        }
    }

    public enum DockPosition { Top, Left, Right, Bottom, Floating, Tabbed }

    public class DockablePaneState
    {
        public DockPosition DockPosition { get; set; }

        public DockablePaneId TabBehind { get; set; }
    }

    public class DockablePaneProviderData
    {
        public System.Windows.FrameworkElement FrameworkElement { get; set; }

        public bool VisibleByDefault { get; set; }

        public DockablePaneState InitialState { get; set; }
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public class DockablePane
    {
        internal static readonly Dictionary<Guid, DockablePane> Registered = new Dictionary<Guid, DockablePane>();

        private bool shown_;

        internal DockablePane(bool shown)
        {
            shown_ = shown;
        }

        public bool IsShown() { return shown_; }

        public void Show() { shown_ = true; }

        public void Hide() { shown_ = false; }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public string ToolTip { get; set; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name)
        {
            Text = text;
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string Text { get; set; }

        public string AssemblyName { get; set; }

        public string ClassName { get; set; }
    }

    public class RibbonItem
    {
        internal RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
            ToolTip = data.ToolTip;
        }

        public string Name { get; }

        public string ToolTip { get; set; }
    }

    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            ItemText = data.Text;
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string ItemText { get; set; }

        public string AssemblyName { get; }

        public string ClassName { get; }
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> items_ = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public RibbonItem AddItem(RibbonItemData itemData)
        {
            // Any data other than PushButtonData fails the cast with InvalidCastException, whereas
            // Revit also accepts other item kinds.
            var item = new PushButton((PushButtonData)itemData);
            items_.Add(item);
            return item;
        }

        public IList<RibbonItem> GetItems() { return items_.ToList(); }
    }

    public class UIControlledApplication
    {
        private readonly Dictionary<string, List<RibbonPanel>> tabs_ = new Dictionary<string, List<RibbonPanel>>();

        public void CreateRibbonTab(string tabName)
        {
            if (tabs_.ContainsKey(tabName))
            {
                throw new ArgumentException("A tab with this name already exists.", nameof(tabName));
            }
            tabs_.Add(tabName, new List<RibbonPanel>());
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var panel = new RibbonPanel(panelName);
            tabs_[tabName].Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName)
        {
            return tabs_[tabName].ToList();
        }

        /// <summary>Stand-in: the panels of every tab.</summary>
        public List<RibbonPanel> GetRibbonPanels()
        {
            return tabs_.Values.SelectMany(p => p).ToList();
        }

        /// <summary>As Revit does, asks the provider to set the pane up while registering it.</summary>
        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            var data = new DockablePaneProviderData();
            provider.SetupDockablePane(data);
            DockablePane.Registered[id.Guid] = new DockablePane(data.VisibleByDefault);
        }
    }
}
