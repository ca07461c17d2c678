using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Alviria.Revit.FishEye;
using Alviria.Revit.SphericalShotsAPI;

namespace ZenveRix.FishEye.SunPath
{
    /// <summary>
    /// Dialog that lists the active view's cameras with a check box each and their context files;
    /// OK keeps the context changes, Make shots also shoots the checked cameras.
    /// </summary>
    public class CameraSelectionDialog : Form
    {
        private System.Windows.Forms.GroupBox groupBoxCameras;
        private System.Windows.Forms.ListView listViewCameras;
        private System.Windows.Forms.ColumnHeader columnHeaderName;
        private System.Windows.Forms.ColumnHeader columnHeaderComment;
        private System.Windows.Forms.Button buttonSelectAll;
        private System.Windows.Forms.Button buttonClearSelection;
        private System.Windows.Forms.Button buttonSelectContext;
        private System.Windows.Forms.Button buttonClearContext;
        private System.Windows.Forms.Button buttonMakeShots;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Each camera appears once, however often its context is changed. It stays listed even if
        /// the old value is set back.
        /// </summary>
        private readonly List<Shotpoint> camerasContextChanged_ = new List<Shotpoint>();

        /// <summary>
        /// With an output folder, the cameras whose shot already stands there start unchecked; with
        /// an empty one every camera starts checked.
        /// </summary>
        public CameraSelectionDialog(List<Shotpoint> cameras, string outputFolder)
        {
            InitializeComponent();

            // Must follow InitializeComponent, which creates the controls whose text it sets.
            Localize();

            foreach (var camera in cameras)
            {
                ListViewItem item = new ListViewItem(camera.Options.Name);
                item.SubItems.Add(camera.Options.Context);
                // The tag holds the caller's Shotpoint itself. Context edits therefore reach the
                // caller's objects, and GetCameras hands back the same instances.
                item.Tag = camera;
                // A folder that does not exist counts as holding no shots, so all its cameras
                // start checked.
                item.Checked = string.IsNullOrEmpty(outputFolder) || !ShotExists(outputFolder, camera);
                listViewCameras.Items.Add(item);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The cameras whose context file was chosen or cleared here.
        /// </summary>
        public List<Shotpoint> GetCamerasContextChanged()
        {
            // Returns a copy, so callers cannot change the dialog's own list.
            return camerasContextChanged_.ToList();
        }

        /// <summary>
        /// The checked cameras, in list order.
        /// </summary>
        public List<Shotpoint> GetCameras()
        {
            return listViewCameras.Items.Cast<ListViewItem>().Where(item => item.Checked).Select(item => (Shotpoint)item.Tag).ToList();
        }

        private static bool ShotExists(string outputFolder, Shotpoint camera)
        {
            // Any extension matches, so a shot written in any of the formats counts as existing.
            return Directory.Exists(outputFolder)
                && Directory.GetFiles(outputFolder, ShotCreator.GetShotFilename(camera.Options.Name) + ".*").Length > 0;
        }

        private void SetContext(string path)
        {
            // MultiSelect is off, so at most one item is selected. With none selected, the chosen
            // path is dropped.
            if (listViewCameras.SelectedItems.Count == 0)
            {
                return;
            }
            ListViewItem item = listViewCameras.SelectedItems[0];
            var camera = (Shotpoint)item.Tag;
            // Written to the camera at once. Closing with Cancel afterwards does not undo it.
            camera.Options.Context = path;
            // Column 1 is the comment column, which shows the context path.
            item.SubItems[1].Text = path;
            if (!camerasContextChanged_.Contains(camera))
            {
                camerasContextChanged_.Add(camera);
            }
        }

        private void Localize()
        {
            Text = String.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_TITLE);

            groupBoxCameras.Text = StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_ACTIVE_VIEW_CAMERAS_GROUPBOX;

            columnHeaderName.Text = StringConstants.CAMERA_PROPERTY_NAME;

            columnHeaderComment.Text = StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_COMMENT_PROPERTY;

            buttonSelectAll.Text = StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_SELECT_ALL_BUTTON;

            buttonClearSelection.Text = StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_CLEAR_SELECTION_BUTTON;

            buttonSelectContext.Text = StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_SELECT_CONTEXT_PROPERTY;

            buttonClearContext.Text = StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_CLEAR_CONTEXT_PROPERTY;

            buttonMakeShots.Text = StringConstants.OBVATIX_FISHEYE_CAMERA_SELECTION_DIALOG_MAKE_SHOT_BUTTON;

            buttonOk.Text = StringConstants.FISHEYE_ANY_DIALOG_OK_BUTTON;

            buttonCancel.Text = StringConstants.FISHEYE_ANY_DIALOG_CANCEL_BUTTON;
        }

        private void InitializeComponent()
        {
            groupBoxCameras = new System.Windows.Forms.GroupBox();
            listViewCameras = new System.Windows.Forms.ListView();
            columnHeaderName = new System.Windows.Forms.ColumnHeader();
            columnHeaderComment = new System.Windows.Forms.ColumnHeader();
            buttonSelectAll = new System.Windows.Forms.Button();
            buttonClearSelection = new System.Windows.Forms.Button();
            buttonSelectContext = new System.Windows.Forms.Button();
            buttonClearContext = new System.Windows.Forms.Button();
            buttonMakeShots = new System.Windows.Forms.Button();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            groupBoxCameras.SuspendLayout();
            SuspendLayout();
            // 
            // groupBoxCameras
            // 
            groupBoxCameras.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxCameras.Controls.Add(listViewCameras);
            groupBoxCameras.Location = new System.Drawing.Point(12, 12);
            groupBoxCameras.Name = "groupBoxCameras";
            groupBoxCameras.Size = new System.Drawing.Size(510, 200);
            groupBoxCameras.TabIndex = 0;
            groupBoxCameras.TabStop = false;
            // 
            // listViewCameras
            // 
            listViewCameras.CheckBoxes = true;
            listViewCameras.Columns.AddRange(new ColumnHeader[] { columnHeaderName, columnHeaderComment });
            listViewCameras.Dock = DockStyle.Fill;
            listViewCameras.FullRowSelect = true;
            listViewCameras.HideSelection = false;
            listViewCameras.MultiSelect = false;
            listViewCameras.Name = "listViewCameras";
            listViewCameras.TabIndex = 0;
            listViewCameras.View = System.Windows.Forms.View.Details;
            columnHeaderName.Width = 150;
            columnHeaderComment.Width = 340;
            // 
            // selection and context buttons
            // 
            InitializeButton(buttonSelectAll, "buttonSelectAll", 12, 218, buttonSelectAll_Click);
            InitializeButton(buttonClearSelection, "buttonClearSelection", 138, 218, buttonClearSelection_Click);
            InitializeButton(buttonSelectContext, "buttonSelectContext", 264, 218, buttonSelectContext_Click);
            InitializeButton(buttonClearContext, "buttonClearContext", 390, 218, buttonClearContext_Click);
            // 
            // dialog buttons
            // 
            InitializeButton(buttonMakeShots, "buttonMakeShots", 138, 256, buttonMakeShots_Click);
            InitializeButton(buttonOk, "buttonOk", 264, 256, buttonOk_Click);
            InitializeButton(buttonCancel, "buttonCancel", 390, 256, buttonCancel_Click);
            // 
            // CameraSelectionDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(534, 291);
            Controls.Add(groupBoxCameras);
            MinimumSize = new System.Drawing.Size(550, 330);
            Name = "CameraSelectionDialog";
            groupBoxCameras.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// The buttons in a row sit 126 pixels apart (12, 138, 264, 390): 120 wide plus a 6-pixel
        /// gap. Anchored bottom-right, they follow the form's corner when it is resized.
        /// </summary>
        private void InitializeButton(Button button, string name, int x, int y, EventHandler click)
        {
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button.Location = new System.Drawing.Point(x, y);
            button.Name = name;
            button.Size = new System.Drawing.Size(120, 28);
            button.UseVisualStyleBackColor = true;
            button.Click += click;
            Controls.Add(button);
        }

        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewCameras.Items)
            {
                item.Checked = true;
            }
        }

        private void buttonClearSelection_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in listViewCameras.Items)
            {
                item.Checked = false;
            }
        }

        private void buttonSelectContext_Click(object sender, EventArgs e)
        {
            var dlg = new OpenFileDialog();
            dlg.Filter = "Image files (*.jpg;*.jpeg;*.png)|*.jpg;*.jpeg;*.png";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                SetContext(dlg.FileName);
            }
        }

        private void buttonClearContext_Click(object sender, EventArgs e)
        {
            // An empty path means no context. It counts as a change, the same as a chosen file.
            SetContext(string.Empty);
        }

        private void buttonMakeShots_Click(object sender, EventArgs e)
        {
            // Yes marks Make shots, so the caller can tell it from OK, which keeps only the
            // context changes.
            DialogResult = DialogResult.Yes;
            Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
