using System;
using System.Windows.Controls;
using ZenveRix.FishEye;
using Autodesk.Revit.UI;
using ZenveRix.DockablePaneHelpers;
using System.Windows;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Alviria.Revit.Utils;
using System.IO;

namespace ObvaTix.Revit.FishEye
{
    /// <summary>
    /// A WPF Page that is also the content of a Revit dockable pane; SetupDockablePane hands this
    /// instance to Revit as the pane's element.
    /// </summary>
    internal class FishEyeCameraManagePanel : Page, IDockablePaneProvider
    {
        /// <summary>
        /// The pane title. It is static, so every instance shares it; it starts as the application
        /// name and SetPaneName replaces it.
        /// </summary>
        private static string paneName_ = StringConstants.APPLICATION_NAME;

        /// <summary>
        /// A fixed GUID identifies this pane to Revit, so registering and later finding the pane
        /// must use the same id; GetPaneId returns this value.
        /// </summary>
        private static DockablePaneId paneId_ =
                  new DockablePaneId(new Guid("{B445C0B9-737D-4093-B191-05B284B22F64}"));

        /// <summary>
        /// Runs the queued request inside Revit's API context; its Parent points back to this
        /// panel.
        /// </summary>
        private DockableManagePaneRequestHandler externalEventHandler_ = null;
        /// <summary>
        /// Raising this event asks Revit to call externalEventHandler_ at a point where model
        /// changes are allowed.
        /// </summary>
        private ExternalEvent externalEvent_ = null;
        /// <summary>
        /// Both arrow images are loaded once in InitializeComponent and shared by every expander,
        /// so they must be loaded before any Initialize*Panel call.
        /// </summary>
        private BitmapImage m_ArrowUpBitmapImage = null;
        private BitmapImage m_ArrowDownBitmapImage = null;
        private ScrollViewer mainScroll_ = null;
        private StackPanel mainPanel_ = null;

        private RevitStyleExpander cameraExpander_ = null;
        private StackPanel cameraPanel_ = null;
        private Grid cameraGrid_ = null;
        private ComboBox cameraViewCombobox_ = null;
        private TextBox cameraOutputFolderTextbox_ = null;
        private Button cameraOutputFolderBrowseButton_ = null;
        private CheckBox cameraFormatPdfCheckbox_ = null;
        private CheckBox cameraFormatJpgCheckbox_ = null;
        private CheckBox cameraFormatSvgCheckbox_ = null;
        private CheckBox cameraReflectionXCheckbox_ = null;
        private CheckBox cameraReflectionYCheckbox_ = null;
        private CheckBox createSubstrateCheckbox_ = null;
        private ComboBox shotStyle_ = null;

        private RevitStyleExpander shotPointsExpander_ = null;
        private StackPanel shotPointsPanel_ = null;
        private CheckBox shotpointsVisabilityCheckbox_ = null;
        private Grid shotPointsButtonsGrid_ = null;
        private Button clearShotpointsButton_ = null;
        private Button selectManyShotpointsButton_ = null;
        private Button selectShotpointOnFaceButton_ = null;

        private RevitStyleExpander contextExpander_ = null;
        private StackPanel contextPanel_ = null;
        private Grid contextGrid_ = null;
        private Grid contextButtonsGrid_ = null;
        private Button contextSelectShotPointButton_ = null;
        private TextBox contextImageFileTextbox_ = null;
        private Button contextImageFileButton_ = null;

        private RevitStyleExpander shotExpander_ = null;
        private StackPanel shotPanel_ = null;
        private Label progressStatusLabel_ = null;
        /// <summary>
        /// The progress bar's range is 0 to 100; SetProgressBarValue writes into it directly.
        /// </summary>
        private ProgressBar m_ShotPointsProgressBar = null;
        private Grid shotButtonsGrid_ = null;
        private Button lastShotButton_ = null;
        private Button allShotsButton_ = null;
        private Button newShotsButton_ = null;
        private Button viewShotsButton_ = null;

        public FishEyeCameraManagePanel()
        {
            // The handler is created and linked back to this panel before the ExternalEvent wraps
            // it, so the event never runs without a handler that can reach the panel.
            externalEventHandler_ = new DockableManagePaneRequestHandler();
            externalEventHandler_.Parent = this;
            externalEvent_ = ExternalEvent.Create(externalEventHandler_);
            // Controls are built after the event exists, so every click handler wired during
            // construction can call MakeRequest at once.
            InitializeComponent();
        }

        /// <summary>
        /// Every user action that needs the Revit model passes through here: the request id is
        /// stored on the handler first and the event is raised after, so when Revit later runs the
        /// handler it can find which action to perform.
        /// </summary>
        public void MakeRequest(RequestId request)
        {
            externalEventHandler_.Request.Make(request);
            // Raise only queues the event; the handler runs later on Revit's terms, not during
            // this call.
            externalEvent_.Raise();
        }

        /// <summary>
        /// Revit calls this while registering the pane: it starts hidden, docks on the right and
        /// sits as a tab behind the Project Browser.
        /// </summary>
        public virtual void SetupDockablePane(DockablePaneProviderData data)
        {
            data.VisibleByDefault = false;
            // Revit shows this page itself as the pane content, so this instance must be the one
            // registered.
            data.FrameworkElement = this;
            data.InitialState = new DockablePaneState();
            data.InitialState.DockPosition = DockPosition.Right;
            data.InitialState.TabBehind = DockablePanes.BuiltInDockablePanes.ProjectBrowser;
        }

        /// <summary>
        /// Changes the shared title for all instances; it has no effect on the pane id.
        /// </summary>
        public static void SetPaneName(string name)
        {
            paneName_ = name;
        }

        public static DockablePaneId GetPaneId()
        {
            return paneId_;
        }

        public static string GetPaneName()
        {
            return paneName_;
        }
        private void Localize()
        {

        }

        /// <summary>
        /// Builds the visual tree top-down: scroll viewer, then stack panel, then one expander per
        /// section. The expanders appear in the order the Initialize*Panel calls add them: camera,
        /// then shot points, then shot.
        /// </summary>
        private void InitializeComponent()
        {
            mainScroll_ = new ScrollViewer();
            mainPanel_ = new StackPanel();
            mainPanel_.Background = new SolidColorBrush(Colors.WhiteSmoke);

            mainScroll_.Content = mainPanel_;

            m_ArrowUpBitmapImage = Module1.GetBitmapImage("Ico/arrow-up.png");
            m_ArrowDownBitmapImage = Module1.GetBitmapImage("Ico/arrow-down.png");

            InitializeCameraPanel();
            InitializeShotpointsPanel();
            InitializeShotPanel();

            this.Content = mainScroll_;
        }

        /// <summary>
        /// The camera section is a two-column property grid (label, control) for view direction,
        /// export formats, substrate, reflections, shot style and output folder, followed by a
        /// browse button. AddPropertyToGrid is called once per property, so rows appear in call
        /// order.
        /// </summary>
        private void InitializeCameraPanel()
        {
            cameraExpander_ = new RevitStyleExpander(StringConstants.MANAGE_PANEL_CAMERA_EXPANDER_TITLE,
            m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

            cameraPanel_ = new StackPanel();
            cameraPanel_.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            cameraPanel_.Background = new SolidColorBrush(Colors.WhiteSmoke);

            cameraGrid_ = new Grid();
            cameraGrid_.ColumnDefinitions.Add(new ColumnDefinition());
            cameraGrid_.ColumnDefinitions.Add(new ColumnDefinition());

            // The item order sets the index GetCameraDirection returns: 0 for the "up" entry, 1
            // for the "by normal" entry.
            cameraViewCombobox_=  ManagePanelUtils.CreateCombobox();
            cameraViewCombobox_.Background = System.Windows.Media.Brushes.White;
            cameraViewCombobox_.Items.Add(StringConstants.MANAGE_PANEL_CAMERA_VIEW_UP_PROPERTY_NAME);
            cameraViewCombobox_.Items.Add(StringConstants.MANAGE_PANEL_CAMERA_VIEW_BY_NORMAL_PROPERTY_NAME);
            cameraViewCombobox_.SelectedIndex = 0;

            // The view selection defaults to index 0, the "up" entry.
            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_VIEW_PROPERTY_NAME, cameraViewCombobox_);
            

            // Default export format choices: PDF unchecked; the next two format checkboxes and the
            // substrate checkbox start checked.
            cameraFormatPdfCheckbox_ = new CheckBox();
            cameraFormatPdfCheckbox_.IsChecked = false;
            cameraFormatPdfCheckbox_.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            cameraFormatPdfCheckbox_.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_FORMAT_PDF_PROPERTY_NAME,
                cameraFormatPdfCheckbox_);

            cameraFormatJpgCheckbox_ = new CheckBox();
            cameraFormatJpgCheckbox_.IsChecked = true;
            cameraFormatJpgCheckbox_.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            cameraFormatJpgCheckbox_.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_FORMAT_PNG_PROPERTY_NAME,
                cameraFormatJpgCheckbox_);

            cameraFormatSvgCheckbox_ = new CheckBox();
            cameraFormatSvgCheckbox_.IsChecked = true;
            cameraFormatSvgCheckbox_.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            cameraFormatSvgCheckbox_.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_FORMAT_SVG_PROPERTY_NAME,
                cameraFormatSvgCheckbox_);

            createSubstrateCheckbox_ = new CheckBox();
            createSubstrateCheckbox_.IsChecked = true;
            createSubstrateCheckbox_.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            createSubstrateCheckbox_.VerticalAlignment = System.Windows.VerticalAlignment.Center;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_CREATE_SUBSTRATE_PROPERTY_NAME,
                createSubstrateCheckbox_);

            // Reflection along X starts unchecked.
            cameraReflectionXCheckbox_ = new CheckBox();
            cameraReflectionXCheckbox_.IsChecked = false;
            cameraReflectionXCheckbox_.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            cameraReflectionXCheckbox_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            cameraReflectionXCheckbox_.IsChecked = false;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_FORMAT_REFLECT_X_PROPERTY_NAME,
                cameraReflectionXCheckbox_);

            // IsChecked is set to true and then to false below, so reflection along Y also ends up
            // unchecked when the panel opens.
            cameraReflectionYCheckbox_ = new CheckBox();
            cameraReflectionYCheckbox_.IsChecked = true;
            cameraReflectionYCheckbox_.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            cameraReflectionYCheckbox_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            cameraReflectionYCheckbox_.IsChecked = false;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_FORMAT_REFLECT_Y_PROPERTY_NAME,
                cameraReflectionYCheckbox_);

            // The order the three items are added sets the integer GetShotStyle returns: 0 for
            // default, 1 for frame, 2 for translucent. Inserting or reordering items changes what
            // callers receive.
            shotStyle_ = ManagePanelUtils.CreateCombobox();
            shotStyle_.Background = System.Windows.Media.Brushes.White;
            ComboBoxItem shotStyleDefault = new ComboBoxItem();
            shotStyleDefault.Content = StringConstants.MANAGE_PANEL_CAMERA_SHOT_STYLE_PROPERTY_VALUE_DEFAULT;
            shotStyleDefault.ToolTip = StringConstants.MANAGE_PANEL_CAMERA_SHOT_STYLE_PROPERTY_VALUE_DEFAULT_TOOLTIP;
            shotStyle_.Items.Add(shotStyleDefault);

            ComboBoxItem shotStyleFrame = new ComboBoxItem();
            shotStyleFrame.Content = StringConstants.MANAGE_PANEL_CAMERA_SHOT_STYLE_PROPERTY_VALUE_FRAME;
            shotStyleFrame.ToolTip = StringConstants.MANAGE_PANEL_CAMERA_SHOT_STYLE_PROPERTY_VALUE_FRAME_TOOLTIP;
            shotStyle_.Items.Add(shotStyleFrame);

            ComboBoxItem shotStyleTranslucent = new ComboBoxItem();
            shotStyleTranslucent.Content = StringConstants.MANAGE_PANEL_CAMERA_SHOT_STYLE_PROPERTY_VALUE_TRANSLUCENT;
            shotStyleTranslucent.ToolTip = StringConstants.MANAGE_PANEL_CAMERA_SHOT_STYLE_PROPERTY_VALUE_TRANSLUCENT_TOOLTIP;
            shotStyle_.Items.Add(shotStyleTranslucent);

            // Shot style defaults to index 0, the default style.
            shotStyle_.SelectedIndex = 0;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_SHOT_STYLE_PROPERTY_NAME, shotStyle_);

            // Read-only, so the user can change the folder only through the browse dialog; code
            // can also set it through SetOutputFolder.
            cameraOutputFolderTextbox_ = ManagePanelUtils.CreateTextbox();
            cameraOutputFolderTextbox_.IsReadOnly = true;
            cameraOutputFolderTextbox_.Background = System.Windows.Media.Brushes.White;

            ManagePanelUtils.AddPropertyToGrid(cameraGrid_, StringConstants.MANAGE_PANEL_CAMERA_OUTPUT_FOLDER_PROPERTY_NAME, cameraOutputFolderTextbox_);

            cameraPanel_.Children.Add(cameraGrid_);

            cameraOutputFolderBrowseButton_ = new Button();
            cameraOutputFolderBrowseButton_.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            cameraOutputFolderBrowseButton_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            cameraOutputFolderBrowseButton_.Margin = new Thickness(0, 5, 0, 5);
            cameraOutputFolderBrowseButton_.Height = 25;
            cameraOutputFolderBrowseButton_.Width = 100;
            cameraOutputFolderBrowseButton_.ToolTip = StringConstants.MANAGE_PANEL_CAMERA_CHOOSE_OUTPUT_FOLDER_BUTTON_TOOLTIP;
            cameraOutputFolderBrowseButton_.Content = StringConstants.MANAGE_PANEL_CAMERA_CHOOSE_OUTPUT_FOLDER_BUTTON_TITLE;
            // Opens a folder picker that writes the chosen path into cameraOutputFolderTextbox_.
            cameraOutputFolderBrowseButton_.Click += OnSaveFolderButton_Click;

            cameraPanel_.Children.Add(cameraOutputFolderBrowseButton_);

            cameraExpander_.Children.Add(cameraPanel_);

            mainPanel_.Children.Add(cameraExpander_);
        }

        /// <summary>
        /// The shot points section holds a visibility checkbox and a one-row grid of three icon
        /// buttons: clear, add a point on a face, and add many points. Each button sends its own
        /// RequestId.
        /// </summary>
        private void InitializeShotpointsPanel()
        {
            shotPointsExpander_ = new RevitStyleExpander(StringConstants.MANAGE_PANEL_SHOTPOINTS_EXPANDER_TITLE,
            m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);
            shotPointsPanel_ = new StackPanel();
            shotPointsPanel_.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            shotPointsPanel_.Background = new SolidColorBrush(Colors.WhiteSmoke);

            shotpointsVisabilityCheckbox_ = new CheckBox();
            shotpointsVisabilityCheckbox_.Content=StringConstants.MANAGE_PANEL_SHOTPOINTS_VISABILITY_CHECKBOX_TEXT;
            shotpointsVisabilityCheckbox_.Margin= new Thickness(5,5,0,5);
            // IsChecked is set before the Checked/Unchecked handlers are attached, so opening the
            // panel sends no MakeScene request; only later toggles by the user do.
            shotpointsVisabilityCheckbox_.IsChecked = true;
            // Checking sends MakeScene and unchecking sends ExitScene, so each toggle costs one
            // ExternalEvent round trip.
            shotpointsVisabilityCheckbox_.Checked += OnShotpointsVisabilityCheckbox_Checked;
            shotpointsVisabilityCheckbox_.Unchecked += OnShotpointsVisabilityCheckbox_Unchecked;

            shotPointsPanel_.Children.Add(shotpointsVisabilityCheckbox_);

            shotPointsButtonsGrid_ = new Grid();

            // Auto-width columns size each to its button, so the three buttons sit side by side at
            // their natural size, aligned left.
            ColumnDefinition c1 = new ColumnDefinition();
            c1.Width = new GridLength(1, GridUnitType.Auto);

            ColumnDefinition c2 = new ColumnDefinition();
            c2.Width = new GridLength(1, GridUnitType.Auto);

            ColumnDefinition c3 = new ColumnDefinition();
            c3.Width = new GridLength(1, GridUnitType.Auto);

            RowDefinition r1 = new RowDefinition();
            r1.Height = new GridLength(1, GridUnitType.Auto);

            shotPointsButtonsGrid_.Margin = new Thickness(5, 10, 2, 10);
            shotPointsButtonsGrid_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            shotPointsButtonsGrid_.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            shotPointsButtonsGrid_.ColumnDefinitions.Add(c1);
            shotPointsButtonsGrid_.ColumnDefinitions.Add(c2);
            shotPointsButtonsGrid_.ColumnDefinitions.Add(c3);
            shotPointsButtonsGrid_.RowDefinitions.Add(r1);

            clearShotpointsButton_ = new Button();
            ToolTip clearShotpointsTooltip = new ToolTip();
            clearShotpointsTooltip.Content = StringConstants.MANAGE_PANEL_SHOTPOINTS_REMOVE_BUTTON_TOOLTIP;
            clearShotpointsButton_.ToolTip = clearShotpointsTooltip;
            clearShotpointsButton_.Click += OnClearButton_Click;
            clearShotpointsButton_.Content = Module1.GetImage("Ico/delete-64.png");
            // Columns 0, 1 and 2 fix the left-to-right order: clear, on face, many points.
            Grid.SetRow(clearShotpointsButton_, 0);
            Grid.SetColumn(clearShotpointsButton_, 0);
            shotPointsButtonsGrid_.Children.Add(clearShotpointsButton_);

            selectShotpointOnFaceButton_ = new Button();
            ToolTip selectShotpointOnFaceTooltip = new ToolTip();
            selectShotpointOnFaceTooltip.Content = StringConstants.MANAGE_PANEL_SHOTPOINTS_SET_SHOTPOINT_BUTTON_TOOLTIP;
            selectShotpointOnFaceButton_.ToolTip = selectShotpointOnFaceTooltip;
            selectShotpointOnFaceButton_.Click += OnFaceButton_Click;
            selectShotpointOnFaceButton_.Content = Module1.GetImage("Ico/import-32.png");
            Grid.SetRow(selectShotpointOnFaceButton_, 0);
            Grid.SetColumn(selectShotpointOnFaceButton_, 1);
            shotPointsButtonsGrid_.Children.Add(selectShotpointOnFaceButton_);

            selectManyShotpointsButton_ = new Button();
            ToolTip selectManyShotpointsTooltip = new ToolTip();
            selectManyShotpointsTooltip.Content = StringConstants.MANAGE_PANEL_SHOTPOINTS_SET_MANY_SHOTPOINTS_BUTTON_TOOLTIP;
            selectManyShotpointsButton_.ToolTip = selectManyShotpointsTooltip;
            selectManyShotpointsButton_.Click += OnManyPointsButton_Click;
            selectManyShotpointsButton_.Content = Module1.GetImage("Ico/many-points-32.png");
            Grid.SetRow(selectManyShotpointsButton_, 0);
            Grid.SetColumn(selectManyShotpointsButton_, 2);
            shotPointsButtonsGrid_.Children.Add(selectManyShotpointsButton_);

            shotPointsPanel_.Children.Add(shotPointsButtonsGrid_);

            shotPointsExpander_.Children.Add(shotPointsPanel_);

            mainPanel_.Children.Add(shotPointsExpander_);
        }


        /// <summary>
        /// The shot section shows a status label, a progress bar from 0 to 100 and four icon
        /// buttons for a single shot, shots of selected cameras, shots of newly selected cameras,
        /// and viewing images. BlockButtons enables and disables these four buttons.
        /// </summary>
        private void InitializeShotPanel()
        {
            shotExpander_ = new RevitStyleExpander(StringConstants.MANAGE_PANEL_SHOT_EXPANDER_TITLE,
            m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);
            shotPanel_ = new StackPanel();
            shotPanel_.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            shotPanel_.Background = new SolidColorBrush(Colors.WhiteSmoke);

            progressStatusLabel_ = new Label();
            progressStatusLabel_.Margin = new Thickness(0, 5, 0, 5);
            // The initial status is the prefix followed by ": " with nothing after it;
            // SetStatusLabel later replaces the whole text, prefix included.
            progressStatusLabel_.Content = string.Format("{0}: ",StringConstants.MANAGE_PANEL_SHOT_STATUS_LABEL_PREFIX);
            shotPanel_.Children.Add(progressStatusLabel_);

            m_ShotPointsProgressBar = new ProgressBar();
            m_ShotPointsProgressBar.Margin = new Thickness(5, 5, 5, 5);
            m_ShotPointsProgressBar.Height = 20;
            m_ShotPointsProgressBar.Minimum = 0;
            m_ShotPointsProgressBar.Maximum = 100;
            m_ShotPointsProgressBar.Value = 0;
            shotPanel_.Children.Add(m_ShotPointsProgressBar);

            shotButtonsGrid_ = new Grid();

            // Four Auto columns, one per button, so the buttons pack left in the order set by
            // Grid.SetColumn.
            ColumnDefinition c1 = new ColumnDefinition();
            c1.Width = new GridLength(1, GridUnitType.Auto);

            ColumnDefinition c2 = new ColumnDefinition();
            c2.Width = new GridLength(1, GridUnitType.Auto);

            ColumnDefinition c3 = new ColumnDefinition();
            c3.Width = new GridLength(1, GridUnitType.Auto);

            ColumnDefinition c4 = new ColumnDefinition();
            c4.Width = new GridLength(1, GridUnitType.Auto);

            RowDefinition r1 = new RowDefinition();
            r1.Height = new GridLength(1, GridUnitType.Auto);

            shotButtonsGrid_.Margin = new Thickness(5,10,2,10);
            shotButtonsGrid_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            shotButtonsGrid_.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            shotButtonsGrid_.ColumnDefinitions.Add(c1);
            shotButtonsGrid_.ColumnDefinitions.Add(c2);
            shotButtonsGrid_.ColumnDefinitions.Add(c3);
            shotButtonsGrid_.ColumnDefinitions.Add(c4);
            shotButtonsGrid_.RowDefinitions.Add(r1);

            // Sends MakeShot through OnSingleCameraShotButton_Click.
            lastShotButton_ = new Button();
            lastShotButton_.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            lastShotButton_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            lastShotButton_.Margin = new Thickness(0, 5, 0, 5);

            lastShotButton_.ToolTip = StringConstants.MANAGE_PANEL_SHOT_LAST_SHOT_BUTTON_TITLE;
            lastShotButton_.Content = Module1.GetImage("Ico/photo-camera.png");
            lastShotButton_.Click += OnSingleCameraShotButton_Click;

            Grid.SetRow(lastShotButton_, 0);
            Grid.SetColumn(lastShotButton_, 0);

            shotButtonsGrid_.Children.Add(lastShotButton_);

            // Sends OpenSimpleCameraSelection.
            allShotsButton_ = new Button();
            allShotsButton_.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            allShotsButton_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            allShotsButton_.Margin = new Thickness(0, 5, 0, 5);
            allShotsButton_.ToolTip = StringConstants.MANAGE_PANEL_SHOT_ALL_SHOTS_BUTTON_TITLE;
            allShotsButton_.Content = Module1.GetImage("Ico/camera_selection-60.png");
            allShotsButton_.Click += this.OnSelectCamerasButton_Click;

            Grid.SetRow(allShotsButton_, 0);
            Grid.SetColumn(allShotsButton_, 1);

            shotButtonsGrid_.Children.Add(allShotsButton_);

            // Sends OpenCameraSelection.
            newShotsButton_ = new Button();
            newShotsButton_.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            newShotsButton_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            newShotsButton_.Margin = new Thickness(0, 5, 0, 5);
            newShotsButton_.ToolTip = StringConstants.MANAGE_PANEL_SHOT_NEW_SHOTS_BUTTON_TITLE;
            newShotsButton_.Content = Module1.GetImage("Ico/camera_selection_new-100.png");
            newShotsButton_.Click += this.OnSelectNewCamerasButton_Click;

            Grid.SetRow(newShotsButton_, 0);
            Grid.SetColumn(newShotsButton_, 2);

            shotButtonsGrid_.Children.Add(newShotsButton_);

            // Sends ShowImages.
            viewShotsButton_ = new Button();
            viewShotsButton_.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            viewShotsButton_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            viewShotsButton_.Margin = new Thickness(0, 5, 0, 5);
            viewShotsButton_.ToolTip = StringConstants.MANAGE_PANEL_SHOT_VIEW_SHOTS_BUTTON_TITLE;
            viewShotsButton_.Content = Module1.GetImage("Ico/browse-images-80.png");
            viewShotsButton_.Click += OnOpenImageViewDialogButton_Click;

            Grid.SetRow(viewShotsButton_, 0);
            Grid.SetColumn(viewShotsButton_, 3);

            shotButtonsGrid_.Children.Add(viewShotsButton_);

            shotPanel_.Children.Add(shotButtonsGrid_);
            shotExpander_.Children.Add(shotPanel_);
            mainPanel_.Children.Add(shotExpander_);
        }

        private void InitializeContextPanel()
        {
            contextExpander_ = new RevitStyleExpander(StringConstants.MANAGE_PANEL_CAMERA_SHOT_CONTEXT_EXPANDER_TITLE,
            m_ArrowUpBitmapImage, m_ArrowDownBitmapImage);

            contextPanel_ = new StackPanel();
            contextPanel_.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            contextPanel_.Background = new SolidColorBrush(Colors.WhiteSmoke);

            contextGrid_ = new Grid();
            contextGrid_.ColumnDefinitions.Add(new ColumnDefinition());
            contextGrid_.ColumnDefinitions.Add(new ColumnDefinition());

            contextImageFileTextbox_ = ManagePanelUtils.CreateTextbox();
            contextImageFileTextbox_.IsReadOnly = true;
            contextImageFileTextbox_.Background = System.Windows.Media.Brushes.White;

            contextImageFileButton_ = new Button();
            contextImageFileButton_.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            contextImageFileButton_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            contextImageFileButton_.ToolTip = StringConstants.MANAGE_PANEL_CAMERA_CHOOSE_OUTPUT_FOLDER_BUTTON_TOOLTIP;
            contextImageFileButton_.Content = Module1.GetImage("Ico/photo-camera.png");
            contextImageFileButton_.Click += OnSaveFolderButton_Click;

            var panel = ManagePanelUtils.CreateTextboxWithButton(contextImageFileTextbox_, contextImageFileButton_);

            var prop = StringConstants.MANAGE_PANEL_CAMERA_FORMAT_REFLECT_X_PROPERTY_NAME;

            ManagePanelUtils.AddPropertyToGrid(contextGrid_, prop, panel);

            contextPanel_.Children.Add(contextGrid_);

            contextButtonsGrid_ = new Grid();
            contextButtonsGrid_.Margin = new Thickness(5, 10, 2, 10);
            contextButtonsGrid_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            contextButtonsGrid_.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;

            ColumnDefinition c1 = new ColumnDefinition();
            contextButtonsGrid_.ColumnDefinitions.Add(c1);

            RowDefinition r1 = new RowDefinition();
            r1.Height = new GridLength(1, GridUnitType.Auto);

            contextButtonsGrid_.RowDefinitions.Add(r1);

            contextSelectShotPointButton_ = new Button();
            contextSelectShotPointButton_.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            contextSelectShotPointButton_.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            contextSelectShotPointButton_.Margin = new Thickness(0, 5, 0, 5);
            contextSelectShotPointButton_.ToolTip = StringConstants.MANAGE_PANEL_SHOT_LAST_SHOT_BUTTON_TITLE;
            contextSelectShotPointButton_.Content = Module1.GetImage("Ico/photo-camera.png");
            contextSelectShotPointButton_.Click += OnSingleCameraShotButton_Click;

            Grid.SetRow(contextSelectShotPointButton_, 0);
            Grid.SetColumn(contextSelectShotPointButton_, 0);

            contextButtonsGrid_.Children.Add(contextSelectShotPointButton_);

            contextPanel_.Children.Add(contextButtonsGrid_);

            contextExpander_.Children.Add(contextPanel_);

            mainPanel_.Children.Add(contextExpander_);
        }

        /// <summary>
        /// Must run on the UI thread; code on another thread should use
        /// SetProgressBarValueFromOutside. WPF coerces the value to the bar's 0 to 100 range, so
        /// 150 shows as a full bar and -5 as empty.
        /// </summary>
        public void SetProgressBarValue(double val)
        {
            m_ShotPointsProgressBar.Value = val;
        }

        /// <summary>
        /// Replaces the whole label text; the caller supplies any prefix it wants shown.
        /// </summary>
        public void SetStatusLabel(string val)
        {
            progressStatusLabel_.Content = val;
        }

        /// <summary>
        /// Fills the read-only folder box in code, for example with a saved path;
        /// OnSaveFolderButton_Click then opens the dialog at this path.
        /// </summary>
        public void SetOutputFolder(string val)
        {
            cameraOutputFolderTextbox_.Text = val;
        }

        /// <summary>
        /// Disables the four shot buttons while isBlocked is true and enables them when false. The
        /// shot point buttons and camera options remain usable.
        /// </summary>
        public void BlockButtons(bool isBlocked)
        {
            lastShotButton_.IsEnabled = !isBlocked;
            allShotsButton_.IsEnabled = !isBlocked;
            newShotsButton_.IsEnabled = !isBlocked;
            viewShotsButton_.IsEnabled = !isBlocked;
        }

        /// <summary>
        /// Dispatcher.Invoke runs SetProgressBarValue on the thread that owns the progress bar and
        /// waits until it finishes. Any thread may call this.
        /// </summary>
        public void SetProgressBarValueFromOutside(double value)
        {
            this.m_ShotPointsProgressBar.Dispatcher.Invoke(new Action<double>(SetProgressBarValue), value);
        }

        /// <summary>
        /// Uses the progress bar's dispatcher for the label. Both controls were created in the same
        /// constructor, so they share one UI thread.
        /// </summary>
        public void SetStatusLabelFromOutside(string value)
        {
            this.m_ShotPointsProgressBar.Dispatcher.Invoke(new Action<string>(SetStatusLabel), value);
        }

        /// <summary>
        /// Marshals BlockButtons onto the page's UI thread and waits for it to finish.
        /// </summary>
        public void BlockButtonsFromOutside(bool value)
        {
            this.Dispatcher.Invoke(new Action<bool>(BlockButtons), value);
        }

        /// <summary>
        /// IsChecked is nullable; .Value throws if it is null. These checkboxes are not set
        /// three-state and start with a value, so in practice they hold true or false. The same
        /// holds for the Need* methods below.
        /// </summary>
        public bool NeedReflectX()
        {
            return cameraReflectionXCheckbox_.IsChecked.Value;
        }

        public bool NeedReflectY()
        {
            return cameraReflectionYCheckbox_.IsChecked.Value;
        }

        public bool NeedExportPDF()
        {
            return cameraFormatPdfCheckbox_.IsChecked.Value;
        }

        public bool NeedExportJPG()
        {
            return cameraFormatJpgCheckbox_.IsChecked.Value;
        }

        public bool NeedExportSVG()
        {
            return cameraFormatSvgCheckbox_.IsChecked.Value;
        }

        public bool NeedCreateSubstrate()
        {
            return createSubstrateCheckbox_.IsChecked.Value;
        }

        /// <summary>
        /// Returns 0, 1 or 2, following the order of the three shot style items; -1 only if nothing
        /// is selected.
        /// </summary>
        public int GetShotStyle()
        {
            return shotStyle_.SelectedIndex;
        }

        /// <summary>
        /// Returns 0 for the "up" view, 1 for the "by normal" view, following the order of the
        /// combobox items.
        /// </summary>
        public int GetCameraDirection()
        {
            return cameraViewCombobox_.SelectedIndex;
        }

        /// <summary>
        /// May be empty if no folder has been chosen or set yet.
        /// </summary>
        public string GetOutputFolder()
        {
            return this.cameraOutputFolderTextbox_.Text;
        }

        /// <summary>
        /// Each call builds a new settings object and passes this panel to its constructor.
        /// </summary>
        public ManagePanelSettings GetSettings()
        {
            return new ManagePanelSettings(this);
        }

        /// <summary>
        /// A null IsChecked counts as not visible, so callers always get true or false.
        /// </summary>
        public bool IsShotpointsVisible()
        {
            if (shotpointsVisabilityCheckbox_.IsChecked != null)
            {
                return shotpointsVisabilityCheckbox_.IsChecked.Value;
            }

            return false;
        }

        /// <summary>
        /// Fires only on user toggles after construction (see where the handlers are attached) and
        /// asks Revit to show the shot point scene.
        /// </summary>
        private void OnShotpointsVisabilityCheckbox_Checked(object sender, RoutedEventArgs e)
        {
            this.MakeRequest(RequestId.MakeScene);
        }

        /// <summary>
        /// Asks Revit to leave the shot point scene when visibility is turned off.
        /// </summary>
        private void OnShotpointsVisabilityCheckbox_Unchecked(object sender, RoutedEventArgs e)
        {
            this.MakeRequest(RequestId.ExitScene);
        }

        private void OnAnyCBX_SelectionChanged(object sender,
          System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Localize();
        }

        /// <summary>
        /// Each button handler below only queues one RequestId; the work itself runs later in the
        /// external event handler.
        /// </summary>
        private void OnClearButton_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.ClearShotpoints);
        }

        private void OnFaceButton_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.AddShotpoint);
        }

        private void OnManyPointsButton_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.AddShotpoints);
        }

        private void OnSingleCameraShotButton_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.MakeShot);
        }

        private void OnSelectCamerasButton_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.OpenSimpleCameraSelection);
        }

        private void OnSelectNewCamerasButton_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.OpenCameraSelection);
        }

        private void OnOpenImageViewDialogButton_Click(object sender, RoutedEventArgs e)
        {
            MakeRequest(RequestId.ShowImages);
        }

        /// <summary>
        /// The dialog opens at the current folder text; when it is empty the dialog uses its own
        /// default start location. Only an OK result updates the text box, so Cancel keeps the
        /// previous folder.
        /// </summary>
        private void OnSaveFolderButton_Click(object sender, RoutedEventArgs e)
        {
            // A WinForms dialog, since WPF has no folder picker of its own; ShowDialog blocks this
            // UI thread until the user closes it.
            System.Windows.Forms.FolderBrowserDialog fb = new System.Windows.Forms.FolderBrowserDialog();
            fb.SelectedPath = cameraOutputFolderTextbox_.Text;
            if (fb.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                cameraOutputFolderTextbox_.Text = fb.SelectedPath;
        }
    }
}
