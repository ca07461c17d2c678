/*
 * Runs the fish-eye manage pane's requests inside Revit's external event handler. Each Execute
 * call takes the single pending request and dispatches on it: placing or clearing shot points,
 * showing or hiding them, opening the camera selection dialog, browsing images, and producing
 * shots. A shot is made in two steps. MakeScene triangulates the active view's geometry into the
 * native scene_ and asks the pane for RenderScene. The RenderScene request then passes
 * selectedShotpoints_ to MakeShots, which renders and saves each shot on a background thread. The
 * two steps share scene_ and selectedShotpoints_, so the scene must be built before rendering does
 * any work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.DB;
using ObvaTix.Revit.FishEye;
using Alviria.Revit.FishEye;
using Alviria.Revit.SphericalShotsAPI;
using SnapshotLib.Scene;

namespace ZenveRix.FishEye
{
    partial class DockableManagePaneRequestHandler : IExternalEventHandler
    {
        bool m_WorkIsDone = false;

        /// <summary>
        /// Returned unchanged by GetName.
        /// </summary>
        string m_Name = "Fish eye manage panel handler";

        /// <summary>
        /// Holds the one pending request. Take reads it and resets it to None in a single atomic
        /// step.
        /// </summary>
        Request m_Request = null;

        FishEyeCameraManagePanel m_Parent = null;

        unsafe public Request Request
        {
            get
            {
                return m_Request;
            }
        }

        unsafe public FishEyeCameraManagePanel Parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                m_Parent = value;
            }
        }

        /// <summary>
        /// MakeShots does nothing while this is null; MakeScene builds it.
        /// </summary>
        unsafe SnapshotLib.Scene.Scene3D* scene_ = null;

        /// <summary>
        /// Set by the MakeShot request and the camera dialog's Yes result just before MakeScene
        /// runs. Read later by the RenderScene request.
        /// </summary>
        LinkedList<ElementId> selectedShotpoints_ = new LinkedList<ElementId>();

        /// <summary>
        /// Chains to the parameterless constructor so the request slot exists before the parent
        /// pane is stored.
        /// </summary>
        unsafe public DockableManagePaneRequestHandler(FishEyeCameraManagePanel parent)
            : this()
        {
            m_Parent = parent;
        }

        unsafe public DockableManagePaneRequestHandler()
        {
            m_Request = new Request();
        }

        public string GetName()
        {
            return m_Name;
        }

        /// <summary>
        /// Returns quietly unless an application, an active UI document and its document all exist.
        /// Every branch below works on the active view of that document.
        /// </summary>
        unsafe public void Execute(UIApplication uiapp)
        {
            if (uiapp == null)
            {
                return;
            }

            if (uiapp.ActiveUIDocument == null)
            {
                return;
            }

            if (uiapp.ActiveUIDocument.Document == null)
            {
                return;
            }

            Document document = uiapp.ActiveUIDocument.Document;
                
            // Taking the request clears it, so each request made by the pane runs at most once,
            // even if Execute is called again.
            RequestId request = m_Request.Take();
            switch (request)
            {
                case RequestId.ClearShotpoints:
                    {
                        ClearShotpoints(uiapp);

                        break;
                    }
                case RequestId.AddShotpoint:
                    {
                        // Called before placing, because PickPoint reads ShotpointOffset and
                        // FaceAngle from MainCfg.
                        MainCfg.Instance.Init();
                        // When the pane keeps shot points hidden, they are shown for the duration
                        // of the placement and hidden again afterwards, new ones included.
                        if (m_Parent.IsShotpointsVisible() == false)
                        {
                            SetShotpointsVisability(uiapp, true);
                        }
                        SetShotpoint(uiapp, true);
                        if (m_Parent.IsShotpointsVisible() == false)
                        {
                            SetShotpointsVisability(uiapp, false);
                        }
                        break;
                    }
                case RequestId.AddShotpoints:
                    {
                        MainCfg.Instance.Init();
                        if (m_Parent.IsShotpointsVisible() == false)
                        {
                            SetShotpointsVisability(uiapp, true);
                        }
                        // SetShotpoint rethrows a cancelled pick when single is false, so this
                        // loop places one shot point per pick and ends only when the user cancels.
                        // Any other exception leaves Execute.
                        while (true)
                        {
                            try
                            {
                                SetShotpoint(uiapp, false);
                            }
                            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
                            {
                                break;
                            }
                        }
                        if (m_Parent.IsShotpointsVisible() == false)
                        {
                            SetShotpointsVisability(uiapp, false);
                        }
                        break;
                    }
                // These four requests are accepted and do nothing here.
                case RequestId.ListCameraSelect:
                    {
                        break;
                    }
                case RequestId.SelectPreviousCamera:
                    {
                        break;
                    }
                case RequestId.SelectNextCamera:
                    {
                        break;
                    }
                case RequestId.SelectCurrentCamera:
                    {
                        break;
                    }
                case RequestId.OpenSimpleCameraSelection:
                    {
                        OpenCameraSelectionDialog(uiapp, false);
                        break;
                    }
                case RequestId.OpenCameraSelection:
                    {
                        OpenCameraSelectionDialog(uiapp, true);

                        break;
                    }
                case RequestId.MakeShot:
                    {
                        // An output folder that does not exist is replaced through a folder
                        // browser. Cancelling the browser ends the request without a shot.
                        if (Directory.Exists(m_Parent.GetOutputFolder()) == false)
                        {
                            FolderBrowserDialog dialogFolder = new FolderBrowserDialog();
                            if (dialogFolder.ShowDialog() == DialogResult.OK)
                            {
                                m_Parent.SetOutputFolder(dialogFolder.SelectedPath);
                            }
                            else
                            {
                                break;
                            }
                        }
                        try
                        {
                            ShotpointsManager shotpointsManager = ShotpointsManager.Instance;
                            ElementId viewID = document.ActiveView.Id;
                            List<Shotpoint> sps = shotpointsManager.GetViewShotpoints(document, viewID);
                            // Only the view's last shot point is shot. Example: with three shot
                            // points, sps[2] becomes the sole entry of selectedShotpoints_ before
                            // the scene is built.
                            if (sps.Count > 0)
                            {
                                selectedShotpoints_.Clear();
                                selectedShotpoints_.AddLast(sps[sps.Count - 1].Id);
                                MakeScene(uiapp);
                            }

                        }
                        catch (Exception e)
                        {
                            string errorCode = "E103";
                            Utils.MessageBoxUtils.ShowMessageBox(e.Message, errorCode);
                            SunPath.Logger.Instance.Print(e.Message, errorCode);
                            // MakeScene blocks the pane's buttons at its start, so a failure here
                            // unblocks them again.
                            m_Parent.BlockButtons(false);
                        }

                        break;
                    }
                case RequestId.ShowImages:
                    {
                        string path = m_Parent.GetOutputFolder();
                        // Falls back to the folder of the saved project file. An unsaved document
                        // has no PathName, which leaves path unchanged.
                        if (string.IsNullOrEmpty(path) == true || Directory.Exists(path) == false)
                        {
                            if (string.IsNullOrEmpty(uiapp.ActiveUIDocument.Document.PathName) == false)
                            {
                                path = Path.GetDirectoryName(uiapp.ActiveUIDocument.Document.PathName);
                            }
                        }
                        if (string.IsNullOrEmpty(path) == true || Directory.Exists(path) == false)
                        {
                            break;
                        }
                        var browser = new ImageBrowseDialog(path);
                        browser.ShowDialog();
                        break;
                    }
                case RequestId.MakeScene:
                    {
                        // The MakeScene and ExitScene requests only show or hide the view's shot
                        // points; the scene itself is built by the MakeScene method.
                        SetShotpointsVisability(uiapp, true);
                        break;
                    }
                case RequestId.RenderScene:
                    {
                        try
                        {
                            // Nothing is rendered unless an earlier request filled
                            // selectedShotpoints_. MakeShots also needs scene_ to have been built.
                            if (selectedShotpoints_.Count > 0)
                            {
                                MakeShots(uiapp, selectedShotpoints_);
                            }

                        }
                        catch (System.Exception e)
                        {
                            string errorCode = "E104";
                            Utils.MessageBoxUtils.ShowMessageBox(e.Message, errorCode);
                            SunPath.Logger.Instance.Print(e.Message, errorCode);
                        }

                        break;
                    }
                case RequestId.ExitScene:
                    {
                        SetShotpointsVisability(uiapp, false);
                        break;
                    }
                case RequestId.Debug:
                    {
                        break;
                    }
                case RequestId.None:
                default:
                    {
                        break;
                    }


            }
        }

        /// <summary>
        /// Turns a picked face into a new shot point in the active view. The camera direction
        /// defaults to +Z. On a surface it can follow the face normal at the picked UV point, and
        /// the position is pushed ShotpointOffset along that direction.
        /// </summary>
        unsafe private void PickPoint(UIApplication uiapp, Reference reference)
        {
            Document document = uiapp.ActiveUIDocument.Document;

            XYZ hitPoint = reference.GlobalPoint;

            //default camera direction is up
            XYZ cameraDirection = new XYZ(0, 0, 1);

            if (reference.ElementReferenceType == ElementReferenceType.REFERENCE_TYPE_SURFACE)
            {
                Element element = document.GetElement(reference.ElementId);
                if (element != null)
                {
                    Autodesk.Revit.DB.Face refFace = element.GetGeometryObjectFromReference(reference) as Face;

                    XYZ normal = refFace.ComputeNormal(reference.UVPoint);

                    //camera direction is along the surface normal
                    if (m_Parent.GetCameraDirection() != 0)
                    {
                        cameraDirection = normal;
                    }

                    // The offset is applied even when the direction stays +Z, so the shot point
                    // always sits ShotpointOffset away from the picked point on a surface.
                    hitPoint = hitPoint.Add(cameraDirection.Multiply(MainCfg.Instance.ShotpointOffset));
                }
            }

            var shotpointsManager = Alviria.Revit.SphericalShotsAPI.ShotpointsManager.Instance;
            var viewId = document.ActiveView.Id;
            var shotpoints = shotpointsManager.GetViewShotpoints(document, viewId);
            var options = new Alviria.Revit.SphericalShotsAPI.ShotpointCreationOptions();
            options.View = document.ActiveView;
            options.Position = hitPoint;
            options.Projection = 1;
            // The name counts the view's current shot points: with 3 existing, the new one is the
            // prefix followed by "-4".
            options.Name = string.Format("{0}-{1}", StringConstants.SHOTPOINT_NAME_PREFIX, shotpoints.Count + 1);
            // AngleTo returns radians, so FaceAngle is compared in radians. Directions within
            // FaceAngle of straight up or down snap exactly to ±Z, with a fixed ±Y view-up.
            if (cameraDirection.AngleTo(XYZ.BasisZ) <= MainCfg.Instance.FaceAngle)
            {
                options.Direction = XYZ.BasisZ;
                options.ViewUp = XYZ.BasisY;
            }
            else if (cameraDirection.AngleTo(XYZ.BasisZ.Negate()) <= MainCfg.Instance.FaceAngle)
            {
                options.Direction = XYZ.BasisZ.Negate();
                options.ViewUp = XYZ.BasisY.Negate();
            }
            else
            {
                options.Direction = cameraDirection;
                // For any other direction the view-up is -(d × (d × Z)). Example: d = (1,0,0)
                // gives d × Z = (0,-1,0), then d × that = (0,0,-1), and the negation is (0,0,1). A
                // horizontal camera therefore keeps +Z as up.
                var dirToViewX = cameraDirection.CrossProduct(XYZ.BasisZ);
                options.ViewUp = cameraDirection.CrossProduct(dirToViewX).Negate();
            }
            // Revit only allows model changes inside a started transaction, so creating and
            // building the shot point are wrapped in one.
            var transaction = new Transaction(document, StringConstants.APPLICATION_NAME + " - " + StringConstants.TRANSACTION_SHOTPOINT_CREATION);
            transaction.Start();
            var shotpoint = Alviria.Revit.SphericalShotsAPI.Shotpoint.Create(options);
            shotpoint.Build();
            transaction.Commit();
        }

        /// <summary>
        /// Asks the user to pick a face. When single is true, a cancelled pick ends quietly and a
        /// successful one first deletes all the view's shot points, so exactly one remains. When
        /// single is false, a cancel is rethrown to end the caller's loop.
        /// </summary>
        unsafe private void SetShotpoint(UIApplication uiapp, bool single)
        {
            Reference pickedRef = null;
            try
            {
                Selection sel = uiapp.ActiveUIDocument.Selection;
                string prompt = "Choose point for more details";
                pickedRef = sel.PickObject(ObjectType.Face, prompt);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException e)
            {
                if (single == true)
                {
                    return;
                }
                throw e;
            }

            if (single == true)
            {
                ClearShotpoints(uiapp);
            }

            PickPoint(uiapp, pickedRef);
        }

        unsafe private void UpdateLocation(UIApplication uiapp)
        {
        }

        /// <summary>
        /// Deletes every shot point of the active view in one transaction. The transaction is
        /// committed even when there is nothing to delete.
        /// </summary>
        unsafe private void ClearShotpoints(UIApplication uiapp)
        {
            Document document = uiapp.ActiveUIDocument.Document;

            Transaction t = new Transaction(document, StringConstants.APPLICATION_NAME + " - " + StringConstants.TRANSACTION_SHOTPOINT_DELETE);
            t.Start();

            var list = new LinkedList<ElementId>();
            var shotpointsManager = Alviria.Revit.SphericalShotsAPI.ShotpointsManager.Instance;
            foreach (var sp in shotpointsManager.GetViewShotpoints(document, document.ActiveView.Id))
            {
                list.AddLast(sp.Id);
            }

            if (list.Count != 0)
            {
                Alviria.Revit.SphericalShotsAPI.ShotpointsManager.Instance.DeleteShotpoints(document, list);
            }
            t.Commit();
        }

        /// <summary>
        /// Opens the camera selection dialog for the view's shot points; the output folder is
        /// passed to it only when onlyNewShots is true. An OK result saves changed context file
        /// paths. A Yes result saves them too, then builds a scene for every camera the dialog
        /// returns.
        /// </summary>
        unsafe private void OpenCameraSelectionDialog(UIApplication uiapp, bool onlyNewShots)
        {
            Document document = uiapp.ActiveUIDocument.Document;
           
            ShotpointsManager shotpointsManager = ShotpointsManager.Instance;
            string outputPath;
            if (onlyNewShots)
            {
                outputPath = m_Parent.GetOutputFolder();
            }
            else
            {
                outputPath = String.Empty;
            }
            SunPath.CameraSelectionDialog dialog = new SunPath.CameraSelectionDialog(shotpointsManager.GetViewShotpoints(document, document.ActiveView.Id), outputPath);
            DialogResult result = dialog.ShowDialog();
            if (result == DialogResult.OK)
            {
                try
                {
                    // All cameras whose context changed are written in one transaction. Each
                    // camera's context file path is set from its own Options.Context.
                    var list = dialog.GetCamerasContextChanged();
                    if (list.Count > 0)
                    {
                        using (Transaction transaction = new Transaction(document, StringConstants.APPLICATION_NAME + " - " + StringConstants.TRANSACTION_SHOTPOINT_CREATION))
                        {
                            transaction.Start();
                            foreach (Alviria.Revit.SphericalShotsAPI.Shotpoint camera in list)
                            {
                                camera.SetContextFilepath(camera.Options.Context);
                            }
                            transaction.Commit();
                        }
                    }
                }
                catch (Exception e)
                {
                    string errorCode = "E101";
                    Utils.MessageBoxUtils.ShowMessageBox(e.Message, errorCode);
                    SunPath.Logger.Instance.Print(e.Message, errorCode);
                }
            }
            else if (result == DialogResult.Yes)
            {
                // Same folder check as the MakeShot request: a cancelled browser returns before
                // anything is saved or rendered.
                if (Directory.Exists(m_Parent.GetOutputFolder()) == false)
                {
                    FolderBrowserDialog dialogFolder = new FolderBrowserDialog();
                    if (dialogFolder.ShowDialog() == DialogResult.OK)
                    {
                        m_Parent.SetOutputFolder(dialogFolder.SelectedPath);
                    }
                    else
                    {
                        return;
                    }
                }

                try
                {
                    var list = dialog.GetCamerasContextChanged();
                    if (list.Count > 0)
                    {
                        using (Transaction transaction = new Transaction(document, StringConstants.APPLICATION_NAME + " - " + StringConstants.TRANSACTION_SHOTPOINT_CREATION))
                        {
                            transaction.Start();
                            foreach (Alviria.Revit.SphericalShotsAPI.Shotpoint camera in list)
                            {
                                camera.SetContextFilepath(camera.Options.Context);
                            }
                            transaction.Commit();
                        }
                    }

                    var cameras = dialog.GetCameras();
                    if (cameras.Count > 0)
                    {
                        // The dialog's cameras replace any earlier selection. MakeScene then
                        // builds the scene that the RenderScene request will shoot them from.
                        selectedShotpoints_.Clear();
                        foreach (var camera in cameras)
                        {
                            selectedShotpoints_.AddLast(camera.Id);
                        }
                        MakeScene(uiapp);
                    }
                }
                catch (Exception e)
                {
                    string errorCode = "E102";
                    Utils.MessageBoxUtils.ShowMessageBox(e.Message, errorCode);
                    SunPath.Logger.Instance.Print(e.Message, errorCode);
                    // Unblocks the buttons that MakeScene may have blocked before the failure.
                    m_Parent.BlockButtons(false);
                }

            }
        }

        /// <summary>
        /// Collects only the shot points that can be hidden in the active view and whose hidden
        /// state differs from isVisible. The view is changed in a single transaction, and only if
        /// at least one shot point needs it.
        /// </summary>
        unsafe private void SetShotpointsVisability(UIApplication uiapp, bool isVisible)
        {
            var list = new List<ElementId>();
            ShotpointsManager shotpointsManager = ShotpointsManager.Instance;
            ElementId viewID = uiapp.ActiveUIDocument.Document.ActiveView.Id;
            Document document = uiapp.ActiveUIDocument.Document;
            List<Alviria.Revit.SphericalShotsAPI.Shotpoint> sps = shotpointsManager.GetViewShotpoints(document, viewID);
            if ((sps != null) && (sps.Count > 0))
            {
                foreach (Alviria.Revit.SphericalShotsAPI.Shotpoint sp in sps)
                {
                    if ((sp != null) && (sp.Element != null))
                    {
                        if (sp.Element.CanBeHidden(uiapp.ActiveUIDocument.Document.ActiveView))
                        {
                            if (isVisible)
                            {
                                if (sp.Element.IsHidden(uiapp.ActiveUIDocument.Document.ActiveView))
                                {
                                    list.Add(sp.Id);
                                }
                            }
                            else
                            {
                                if (sp.Element.IsHidden(uiapp.ActiveUIDocument.Document.ActiveView) == false)
                                {
                                    list.Add(sp.Id);
                                }
                            }
                        }
                    }
                }
                if (list.Count > 0)
                {
                    string tName;
                    if (isVisible)
                    {
                        tName = StringConstants.TRANSACTION_SHOTPOINT_SHOW;
                    }
                    else
                    {
                        tName = StringConstants.TRANSACTION_SHOTPOINT_HIDE;
                    }
                    var transaction = new Transaction(
                        uiapp.ActiveUIDocument.Document,
                        StringConstants.APPLICATION_NAME + " - " + tName
                    );
                    transaction.Start();
                    if (isVisible)
                    {
                        uiapp.ActiveUIDocument.Document.ActiveView.UnhideElements(list);
                    }
                    else
                    {
                        uiapp.ActiveUIDocument.Document.ActiveView.HideElements(list);
                    }
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Does nothing until scene_ has been built. Otherwise it keeps the view's shot points
        /// whose ids are in shotpointIds, in the view's order, and reads every export setting from
        /// the pane on this thread. Rendering is then left to a background thread.
        /// </summary>
        unsafe private void MakeShots(UIApplication uiapp, ICollection<ElementId> shotpointIds)
        {
            Document document = uiapp.ActiveUIDocument.Document;
            Autodesk.Revit.DB.View view = uiapp.ActiveUIDocument.Document.ActiveView;
            var sps = new LinkedList<Alviria.Revit.SphericalShotsAPI.Shotpoint>();
            var outputPath = m_Parent.GetOutputFolder();

            if (scene_ != null)
            {
                ShotpointsManager shotpointsManager = ShotpointsManager.Instance;
                foreach (var sp in shotpointsManager.GetViewShotpoints(document, view.Id))
                {
                    if (shotpointIds.Contains(sp.Id))
                    {
                        sps.AddLast(sp);
                    }
                }
                Alviria.Revit.FishEye.ShotCreator shotCreator = new Alviria.Revit.FishEye.ShotCreator();
                shotCreator.DocumentTitle = document.Title;
                shotCreator.ViewTitle = view.Title;
                shotCreator.JPG = m_Parent.NeedExportJPG();
                shotCreator.SVG = m_Parent.NeedExportSVG();
                shotCreator.PDF = m_Parent.NeedExportPDF();
                shotCreator.ReflectX = m_Parent.NeedReflectX();
                shotCreator.ReflectY = m_Parent.NeedReflectY();
                shotCreator.OutputFolder = m_Parent.GetOutputFolder();
                shotCreator.ShotStyle = m_Parent.GetShotStyle();
                shotCreator.CreateLayout = m_Parent.NeedCreateSubstrate();
                // A thread start takes a single object, so the shot point list and the shot
                // creator travel together in an object array.
                var thread = new System.Threading.Thread(MakeShots);
                thread.Start(new object[] { sps, shotCreator });
            }
        }

        /// <summary>
        /// Builds the scene from the active view's elements that are not shot points, once the
        /// view passes the free version check, then asks for RenderScene.
        /// </summary>
        unsafe private void MakeScene(UIApplication uiapp)
        {
            Document document = uiapp.ActiveUIDocument.Document;
            Autodesk.Revit.DB.View view = document.ActiveView;

            // Buttons are blocked until rendering ends or a failure path unblocks them. The
            // cancelled branch below unblocks them itself.
            m_Parent.BlockButtons(true);
            m_Parent.SetStatusLabel(string.Format("{0}: {1}", StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_PREFIX, StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_SCENE_CREATION));
            SunPath.Logger.Instance.Print(string.Format("{0}: {1}", StringConstants.MESSAGE_ACTIVE_PROJECT, document.Title));
            SunPath.Logger.Instance.Print(string.Format("{0}: {1}", StringConstants.MESSAGE_ACTIVE_PROJECT_VIEW, view.Title));
            SunPath.Logger.Instance.Print(StringConstants.MESSAGE_SCENE_CREATION);

            if (FreeVersionValidator.FreeVersionValidation(view, false) == false)
            {
                m_Parent.SetStatusLabel(string.Format("{0}: {1}", StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_PREFIX, StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_SCENE_CREATION_CANCELLED));
                m_Parent.BlockButtons(false);
                return;
            }

            // Shot point ids are gathered first so their elements are left out of the scene that
            // is shot from them.
            var shotpointIds = new HashSet<ElementId>();
            foreach (var sp in ShotpointsManager.Instance.GetViewShotpoints(document, view.Id))
            {
                shotpointIds.Add(sp.Id);
            }

            // Any earlier scene is released before a new one is created, so scene_ holds at most
            // one native scene from this handler.
            if (scene_ != null)
            {
                Scene3D.Release(scene_);
            }
            scene_ = Scene3D.Create();

            Options options = new Options();
            // Only non-type elements visible in the active view are collected. get_Geometry may
            // return null, which AddToScene ignores.
            using (FilteredElementCollector collector = new FilteredElementCollector(document, view.Id))
            {
                foreach (Element element in collector.WhereElementIsNotElementType().ToElements())
                {
                    if (shotpointIds.Contains(element.Id) == false)
                    {
                        AddToScene(element.get_Geometry(options));
                    }
                }
            }

            SunPath.Logger.Instance.Print(StringConstants.MESSAGE_SCENE_CREATION_COMPLETE);
            m_Parent.MakeRequest(RequestId.RenderScene);
        }

        /// <summary>
        /// Solid faces are triangulated; meshes are taken as they are; instances are opened.
        /// </summary>
        unsafe private void AddToScene(GeometryElement geometry)
        {
            if (geometry == null)
            {
                return;
            }
            foreach (GeometryObject geometryObject in geometry)
            {
                if (geometryObject is Solid solid)
                {
                    foreach (Face face in solid.Faces)
                    {
                        AddToScene(face.Triangulate());
                    }
                }
                else if (geometryObject is Mesh mesh)
                {
                    AddToScene(mesh);
                }
                else if (geometryObject is GeometryInstance instance)
                {
                    AddToScene(instance.GetInstanceGeometry());
                }
            }
        }

        /// <summary>
        /// Adds each triangle to scene_ as nine doubles, three vertices in order, using the
        /// coordinates Revit returns without conversion.
        /// </summary>
        unsafe private void AddToScene(Mesh mesh)
        {
            for (int i = 0; i < mesh.NumTriangles; i++)
            {
                MeshTriangle triangle = mesh.get_Triangle(i);
                XYZ a = triangle.get_Vertex(0);
                XYZ b = triangle.get_Vertex(1);
                XYZ c = triangle.get_Vertex(2);
                scene_->AddTriangle(a.X, a.Y, a.Z, b.X, b.Y, b.Z, c.X, c.Y, c.Z);
            }
        }

        /// <summary>
        /// The render thread: argv holds the shot points and the shot creator. The pane is reached
        /// through its ...FromOutside methods only.
        /// </summary>
        unsafe private void MakeShots(object argv)
        {
            var arguments = (object[])argv;
            var sps = (LinkedList<Alviria.Revit.SphericalShotsAPI.Shotpoint>)arguments[0];
            var shotCreator = (Alviria.Revit.FishEye.ShotCreator)arguments[1];
            try
            {
                // i counts shots from 1. Example: with 4 shot points the progress bar moves to 25,
                // 50, 75 and 100.
                int i = 0;
                foreach (var sp in sps)
                {
                    i++;
                    string status = string.Format("{0}: {1} {2} {3} {4}",
                        StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_PREFIX,
                        StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_SHOT_CREATION_SHOT, i,
                        StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_SHOT_CREATION_OF, sps.Count);
                    m_Parent.SetStatusLabelFromOutside(string.Format("{0} {1}", status, StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_SHOT_CREATION_PROCESSING));
                    SunPath.Logger.Instance.Print(StringConstants.MESSAGE_SHOT_CREATION);

                    var options = sp.Options;
                    // Each shot is created from the shared scene_ using the shot point's position,
                    // direction and view-up.
                    Shot* shot = Shot.Create(scene_,
                        options.Position.X, options.Position.Y, options.Position.Z,
                        options.Direction.X, options.Direction.Y, options.Direction.Z,
                        options.ViewUp.X, options.ViewUp.Y, options.ViewUp.Z);
                    shotCreator.setMainShot(shot);
                    shotCreator.OutputFilename = Alviria.Revit.FishEye.ShotCreator.GetShotFilename(options.Name);
                    shotCreator.ContextFilepath = options.Context;
                    SunPath.Logger.Instance.Print(StringConstants.MESSAGE_SHOT_CREATION_COMPLETE);
                    SunPath.Logger.Instance.Print(string.Format("{0}: {1}", StringConstants.MESSAGE_SHOT_OUTPUT_FOLDER, shotCreator.OutputFolder));
                    SunPath.Logger.Instance.Print(string.Format("{0}: {1}", StringConstants.MESSAGE_SHOT_OUTPUT_FILENAME, shotCreator.OutputFilename));

                    m_Parent.SetStatusLabelFromOutside(string.Format("{0} {1}", status, StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_SHOT_CREATION_SAVING));
                    SunPath.Logger.Instance.Print(StringConstants.MESSAGE_SHOT_SAVING);
                    shotCreator.write();
                    // The shot is detached from the creator before it is released, so the creator
                    // never holds a released shot.
                    shotCreator.setMainShot(null);
                    Shot.Release(shot);
                    SunPath.Logger.Instance.Print(StringConstants.MESSAGE_SHOT_SAVING_COMPLETE);

                    m_Parent.SetProgressBarValueFromOutside(i * 100.0 / sps.Count);
                }
                m_Parent.SetStatusLabelFromOutside(string.Format("{0}: {1}", StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_PREFIX, StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_SHOT_CREATION_DONE));
            }
            catch (Exception e)
            {
                string errorCode = "E105";
                Utils.MessageBoxUtils.ShowMessageBox(e.Message, errorCode);
                SunPath.Logger.Instance.Print(e.Message, errorCode);
            }
            // Runs on every path out of the try, so the pane's buttons are unblocked whether
            // rendering finished or failed.
            m_Parent.BlockButtonsFromOutside(false);
        }
    }
}
