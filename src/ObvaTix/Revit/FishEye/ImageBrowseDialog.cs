/*
 * Shows a resizable dialog that lists the shot files found in one folder, with an action picker
 * and OK, Cancel and Refresh buttons. The constructor builds the controls, replaces their texts
 * with localized strings, fills the action list and then creates one panel per shot bundle.
 * Refresh disposes those panels and rebuilds them from the folder. If any constructor step throws,
 * the partly built form is disposed before the exception is rethrown.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ZenveRix.FishEye;
using System.Drawing.Drawing2D;

namespace ObvaTix.Revit.FishEye
{
    public class ImageBrowseDialog : Form
    {
        private System.Windows.Forms.Panel panelButtons;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.GroupBox groupBoxAction;
        private System.Windows.Forms.ComboBox comboBoxAction;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelMain;
        private System.ComponentModel.Container components = null;

        protected string ShotsDirectory { get; set; }

        public ImageBrowseDialog(string shotsDirectory)
        {            
            try
            {
                ShotsDirectory = shotsDirectory;

                // Must run first, because Localize and both init methods use the controls it
                // creates.
                InitializeComponent();

                Localize();

                InitComboboxItems();

                InitFlowPanelItems();
            }
            catch
            {
                Dispose();

                throw;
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

        private void InitFlowPanelItems()
        {
            // Only top-level files are listed; a missing folder makes GetFiles throw, and the
            // constructor then disposes the dialog.
            string[] filePathes = Directory.GetFiles(ShotsDirectory);

            Dictionary<string, ShotFilesBundle> bundles = new Dictionary<string, ShotFilesBundle>();

            foreach(var path in filePathes)
            {
                // Extensions compare case-insensitively, so "A.JPG" counts, while files with any
                // other extension, such as .ico, are skipped.
                if ((Path.GetExtension(path).ToLower() == ".jpg")
                    || (Path.GetExtension(path).ToLower() == ".svg") 
                    || (Path.GetExtension(path).ToLower() == ".pdf"))

                {
                    ShotFilesBundle bundle = new ShotFilesBundle(Path.GetFileNameWithoutExtension(path), ShotsDirectory, comboBoxAction);

                    // Bundles are keyed by their Filename and only the first bundle for a key is
                    // kept, so several files that share a key produce a single panel.
                    if (!bundles.ContainsKey(bundle.Filename))
                    {
                        bundles.Add(bundle.Filename, bundle);
                    }
                }                
            }

            foreach(var item in bundles)
            {
                Panel itemControl = item.Value.CreateControl();

                flowLayoutPanelMain.Controls.Add(itemControl);
            }
        }

        private void ClearFlowPanelItems()
        {
            // The controls are copied out first because disposing a child control removes it from
            // its parent's collection, which would change the collection during the loop.
            Control[] controls = new Control[flowLayoutPanelMain.Controls.Count];

            flowLayoutPanelMain.Controls.CopyTo(controls, 0);

            foreach (var control in controls)
            {
                if (control is IDisposable)
                {
                    ((IDisposable)control).Dispose();
                }
            }

            flowLayoutPanelMain.Controls.Clear();
        }

        private void InitComboboxItems()
        {
            comboBoxAction.Items.Add(StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_ACTION_OPEN);

            comboBoxAction.Items.Add(StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_ACTION_COPY_TO_CLIPBOARD);

            comboBoxAction.Items.Add(StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_ACTION_SAVE_AS);

            // Items are added in this order, and the first one, the open action, is selected by
            // default.
            comboBoxAction.SelectedIndex = 0;
        }

        private void Localize()
        {
            groupBoxAction.Text = StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_ACTION_GROUPBOX_TITLE;

            buttonOk.Text = StringConstants.FISHEYE_ANY_DIALOG_OK_BUTTON;

            buttonCancel.Text = StringConstants.FISHEYE_ANY_DIALOG_CANCEL_BUTTON;

            Text = String.Format("{0} - {1}", StringConstants.APPLICATION_NAME, StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_TITLE);

            buttonRefresh.Text = StringConstants.FISHEYE_IMAGES_BROWSE_DIALOG_REFRESH_BUTTON;
        }

        private void InitializeComponent()
        {
            panelButtons = new System.Windows.Forms.Panel();
            buttonRefresh = new System.Windows.Forms.Button();
            groupBoxAction = new System.Windows.Forms.GroupBox();
            comboBoxAction = new System.Windows.Forms.ComboBox();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            flowLayoutPanelMain = new System.Windows.Forms.FlowLayoutPanel();
            panelButtons.SuspendLayout();
            groupBoxAction.SuspendLayout();
            SuspendLayout();
            // 
            // panelButtons
            // 
            panelButtons.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            panelButtons.Controls.Add(buttonRefresh);
            panelButtons.Controls.Add(groupBoxAction);
            panelButtons.Controls.Add(buttonOk);
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Location = new System.Drawing.Point(12, 227);
            panelButtons.Name = "panelButtons";
            panelButtons.Size = new System.Drawing.Size(510, 52);
            panelButtons.TabIndex = 1;
            // 
            // buttonRefresh
            // 
            buttonRefresh.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonRefresh.Location = new System.Drawing.Point(266, 21);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new System.Drawing.Size(75, 23);
            buttonRefresh.TabIndex = 2;
            buttonRefresh.Text = "Refresh";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(buttonRefresh_Click);
            // 
            // groupBoxAction
            // 
            groupBoxAction.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBoxAction.Controls.Add(comboBoxAction);
            groupBoxAction.Location = new System.Drawing.Point(3, 3);
            groupBoxAction.Name = "groupBoxAction";
            groupBoxAction.Size = new System.Drawing.Size(257, 46);
            groupBoxAction.TabIndex = 1;
            groupBoxAction.TabStop = false;
            groupBoxAction.Text = "Action";
            // 
            // comboBoxAction
            // 
            comboBoxAction.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            comboBoxAction.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxAction.FormattingEnabled = true;
            comboBoxAction.Location = new System.Drawing.Point(6, 18);
            comboBoxAction.Name = "comboBoxAction";
            comboBoxAction.Size = new System.Drawing.Size(245, 21);
            comboBoxAction.TabIndex = 0;
            // 
            // buttonOk
            // 
            buttonOk.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonOk.Location = new System.Drawing.Point(347, 21);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new System.Drawing.Size(75, 23);
            buttonOk.TabIndex = 0;
            buttonOk.Text = "OK";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += new EventHandler(buttonOk_Click);
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            buttonCancel.Location = new System.Drawing.Point(428, 21);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new System.Drawing.Size(75, 23);
            buttonCancel.TabIndex = 0;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += new EventHandler(buttonCancel_Click);
            // 
            // flowLayoutPanelMain
            // 
            flowLayoutPanelMain.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            flowLayoutPanelMain.AutoScroll = true;
            flowLayoutPanelMain.BackColor = System.Drawing.Color.White;
            flowLayoutPanelMain.Location = new System.Drawing.Point(12, 12);
            flowLayoutPanelMain.Name = "flowLayoutPanelMain";
            flowLayoutPanelMain.Size = new System.Drawing.Size(510, 209);
            flowLayoutPanelMain.TabIndex = 2;
            // 
            // ImageBrowseDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(534, 291);
            Controls.Add(flowLayoutPanelMain);
            Controls.Add(panelButtons);
            MinimumSize = new System.Drawing.Size(550, 330);
            Name = "ImageBrowseDialog";
            Text = "FishEye Camera - Shots browser";
            panelButtons.ResumeLayout(false);
            groupBoxAction.ResumeLayout(false);
            ResumeLayout(false);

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

        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            // Layout is suspended while the panels are removed and recreated, then resumed with an
            // immediate layout pass so the new panels are placed once.
            flowLayoutPanelMain.SuspendLayout();

            ClearFlowPanelItems();

            InitFlowPanelItems();

            flowLayoutPanelMain.ResumeLayout(true);
        }
    }
}
