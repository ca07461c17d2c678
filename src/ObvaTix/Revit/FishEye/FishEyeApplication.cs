using System;
using System.Runtime.CompilerServices;
using Autodesk.Revit.UI;
using ZenveRix.FishEye.SunPath;
using ZenveRix.LocaleUtils;

namespace ObvaTix.Revit.FishEye
{
    /// <summary>
    /// The add-in's start, loaded by Revit through FishEye.addin: language, ribbon and manage pane.
    /// </summary>
    public class FishEyeApplication : IExternalApplication
    {
        public Result OnStartup(UIControlledApplication application)
        {
            if (Localizer.Init() == false)
            {
                Logger.Instance.Print(StringConstants.MESSAGE_LANG_FILE_WAS_NOT_FOUND);
            }
            // Runs before any ribbon item is made, because titles and tooltips are read from
            // StringConstants when each item is built.
            StringConstants.Localize();

            // The tab may already stand, made by another add-in of the same tab.
            try
            {
                application.CreateRibbonTab(StringConstants.RIBBON_TAB_TITLE);
            }
            catch (Exception)
            {
                Logger.Instance.Print(StringConstants.MESSAGE_CANT_CREATE_RIBBON_TAB);
            }

            // This call is not guarded. If the tab neither stands nor could be made, it throws and
            // the whole start fails.
            RibbonPanel panel = application.CreateRibbonPanel(StringConstants.RIBBON_TAB_TITLE, StringConstants.RIBBON_GROUP_TITLE);
            string assemblyPath = typeof(FishEyeApplication).Assembly.Location;

            // Camera and Validation are internal names. Revit requires them to be unique in the
            // panel, and the host finds buttons by them.
            PushButtonData cameraButton = new PushButtonData("Camera", StringConstants.RIBBON_BUTTON_SUNPATH_TITLE,
                assemblyPath, typeof(FishEyeCameraCommand).FullName);
            cameraButton.ToolTip = StringConstants.RIBBON_BUTTON_SUNPATH_TOOLTIP;
            panel.AddItem(cameraButton);

            PushButtonData validationButton = new PushButtonData("Validation", StringConstants.RIBBON_BUTTON_VALIDATION_TITLE,
                assemblyPath, typeof(FishEyeValidationCommand).FullName);
            validationButton.ToolTip = StringConstants.RIBBON_BUTTON_VALIDATION_TOOLTIP;
            panel.AddItem(validationButton);

            // Called last, so if the pane fails to load, the buttons are already on the panel.
            RegisterManagePane(application);

            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        /// <summary>
        /// The pane is WPF; kept apart so that where WPF cannot load, the ribbon still stands.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RegisterManagePane(UIControlledApplication application)
        {
            FishEyeCameraManagePanel.SetPaneName(StringConstants.APPLICATION_NAME);
            application.RegisterDockablePane(FishEyeCameraManagePanel.GetPaneId(),
                FishEyeCameraManagePanel.GetPaneName(), new FishEyeCameraManagePanel());
        }
    }
}
