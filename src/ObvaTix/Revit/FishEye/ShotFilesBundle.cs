/*
 * Builds one tile of a file browser for a named shot: a bordered panel with the file's name, a
 * 200-pixel-wide preview and three buttons for its PDF, SVG and JPG versions. The constructor
 * looks up files sharing the base name in the given folder, picks a preview image and records the
 * full path of each format that exists, leaving an empty string for any that is missing.
 * CreateControl then builds the panel from that state and disables the button for every empty
 * path. On a click, each handler reads the shared combo box's selected index at that moment to
 * choose between opening, copying to the clipboard and saving a copy. Clipboard work runs on a
 * separate STA thread through FileToClipboard or ImageToClipboard.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

using WindowsClipboard = System.Windows.Clipboard;

namespace ObvaTix.Revit.FishEye
{
    internal class ShotFilesBundle
    {
        public string Filename { get; set; }
        public string Directory { get; set; }

        /// <summary>
        /// Full path of the matching file, or an empty string when no such file was found;
        /// CreateControl relies on the empty value to disable the button.
        /// </summary>
        public string PDF { get; set; }
        public string JPG { get; set; }
        public string SVG { get; set; }
        /// <summary>
        /// Preview shown in the tile; it starts as the placeholder image and is replaced when a
        /// preview file is found.
        /// </summary>
        public Image Image { get; set; }
        public Image pdfButtonImage_ { get; set; }
        public Image svgButtonImage_ { get; set; }
        public Image jpgButtonImage_ { get; set; }

       /// <summary>
       /// Its selected index, read at each click, picks the action: 0 opens the file, 1 copies it
       /// to the clipboard, 2 saves a copy; any other index does nothing.
       /// </summary>
       public ComboBox ParentActionCombobox { get; set; }

       public ShotFilesBundle(string filename, string directory, ComboBox parentActionCombobox)
        {
            this.Filename = filename;
            this.Directory = directory;
            this.ParentActionCombobox = parentActionCombobox;
            PDF = String.Empty;
            JPG = String.Empty;
            SVG = String.Empty;

            // Icons are resolved from the folder of the loaded assembly, not from the current
            // working directory.
            Bitmap notFoundImage = new Bitmap(Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Ico/image_not_found.png"));
            // Scaled to a width of 200 with the aspect ratio kept; for a 400x300 source the height
            // is 300*200/400 = 150, and integer division truncates any fraction. The source bitmap
            // is disposed right after, since the scaled copy is a separate bitmap.
            this.Image = new Bitmap(notFoundImage, 200, notFoundImage.Height * 200 / notFoundImage.Width);
            notFoundImage.Dispose();

            Bitmap pdfImage = new Bitmap(Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Ico/pdf-30.png"));
            // Button icons are scaled to width 27 to fit inside the 29-pixel buttons; a 30x30 icon
            // becomes 27x27.
            this.pdfButtonImage_ = new Bitmap(pdfImage, 27, pdfImage.Height * 27 / pdfImage.Width);
            pdfImage.Dispose();
            Bitmap svgImage = new Bitmap(Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Ico/svg-30.png"));
            this.svgButtonImage_ = new Bitmap(svgImage, 27, svgImage.Height * 27 / svgImage.Width);
            svgImage.Dispose();
            Bitmap jpgImage = new Bitmap(Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), "Ico/jpg-30.png"));
            this.jpgButtonImage_ = new Bitmap(jpgImage, 27, jpgImage.Height * 27 / jpgImage.Width);
            jpgImage.Dispose();

            // If the folder is missing, the placeholder preview and the empty paths are kept.
            if (System.IO.Directory.Exists(directory))
            {
                // Preview sources are tried in the order .ico, .jpg, .jpeg, .png, and only the
                // first that exists is used.
                if (File.Exists(Path.Combine(directory, filename + ".ico")))
                {
                    Bitmap icoImage = new Bitmap(Path.Combine(directory, filename + ".ico"));
                    Image = new Bitmap(icoImage, 200, icoImage.Height * 200 / icoImage.Width);
                    icoImage.Dispose();
                }
                else if (File.Exists(Path.Combine(directory, filename + ".jpg")))
                {
                    Bitmap jpgPreview = new Bitmap(Path.Combine(directory, filename + ".jpg"));
                    Image = new Bitmap(jpgPreview, 200, jpgPreview.Height * 200 / jpgPreview.Width);
                    jpgPreview.Dispose();
                }
                else if (File.Exists(Path.Combine(directory, filename + ".jpeg")))
                {
                    Bitmap jpegPreview = new Bitmap(Path.Combine(directory, filename + ".jpeg"));
                    Image = new Bitmap(jpegPreview, 200, jpegPreview.Height * 200 / jpegPreview.Width);
                    jpegPreview.Dispose();
                }
                else if (File.Exists(Path.Combine(directory, filename + ".png")))
                {
                    Bitmap pngPreview = new Bitmap(Path.Combine(directory, filename + ".png"));
                    Image = new Bitmap(pngPreview, 200, pngPreview.Height * 200 / pngPreview.Width);
                    pngPreview.Dispose();
                }

                // These format checks are independent of the preview choice, so one .jpg can serve
                // as both the preview and the JPG file.
                if (File.Exists(Path.Combine(directory, filename + ".pdf")))
                {
                    PDF = Path.Combine(directory, filename + ".pdf");
                }

                if (File.Exists(Path.Combine(directory, filename + ".svg")))
                {
                    SVG = Path.Combine(directory, filename + ".svg");
                }

                if (File.Exists(Path.Combine(directory, filename + ".jpg")))
                {
                    JPG = Path.Combine(directory, filename + ".jpg");
                }
            }
        }

        public void buttonPdf_Click(object sender, EventArgs e)
        {
            // Index 0 hands the path to Process.Start, which opens it with the program associated
            // with its extension.
            if (ParentActionCombobox.SelectedIndex == 0)
            {
                if (File.Exists(PDF))
                {
                    Process.Start(PDF);
                }
            }
            else
            { 
                if (ParentActionCombobox.SelectedIndex == 1)
                {
                    if (File.Exists(PDF))
                    {
                        // The WPF clipboard must be used from an STA thread, so the copy runs on a
                        // new STA thread, and Join blocks the click handler until the clipboard
                        // has been set. The path is wrapped in an object array, the shape
                        // FileToClipboard unpacks.
                        Thread staThread = new Thread(this.FileToClipboard);
                        staThread.SetApartmentState(ApartmentState.STA);
                        staThread.Start(new object[] { PDF });
                        staThread.Join();
                    }
                }
                else
                {
                    if (ParentActionCombobox.SelectedIndex == 2)
                    {
                        var dlg = new SaveFileDialog();
                        dlg.FileName = Filename + ".pdf";
                        dlg.Filter = "PDF files (*.pdf)|*.pdf";

                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            // The whole file is read into memory and written to the chosen path,
                            // replacing any file already there.
                            byte[] fileBytes = File.ReadAllBytes(PDF);
                            File.WriteAllBytes(dlg.FileName, fileBytes);
                        }
                    }
                }
            }
        }

        public void buttonSvg_Click(object sender, EventArgs e)
        {
            if (ParentActionCombobox.SelectedIndex == 0)
            {
                if (File.Exists(SVG))
                {
                    Process.Start(SVG);
                }
            }
            else
            {
                if (ParentActionCombobox.SelectedIndex == 1)
                {
                    if (File.Exists(SVG))
                    {
                        Thread staThread = new Thread(this.FileToClipboard);
                        staThread.SetApartmentState(ApartmentState.STA);
                        staThread.Start(new object[] { SVG });
                        staThread.Join();
                    }
                }
                else
                {
                    if (ParentActionCombobox.SelectedIndex == 2)
                    {
                        var dlg = new SaveFileDialog();
                        dlg.FileName = Filename + ".svg";
                        dlg.Filter="SVG files (*.svg)|*.svg";

                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            byte[] fileBytes = File.ReadAllBytes(SVG);
                            File.WriteAllBytes(dlg.FileName, fileBytes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обработка нажатия на кнопку с формой JPG.
        /// </summary>
        /// <param name="sender">Объект.</param>
        /// <param name="e">Событие.</param>
        public void buttonJpg_Click(object sender, EventArgs e)
        {
            if (ParentActionCombobox.SelectedIndex == 0)
            {
                if (File.Exists(JPG))
                {
                    Process.Start(JPG);
                }
            }
            else
            {
                if (ParentActionCombobox.SelectedIndex == 1)
                {
                    if (File.Exists(JPG))
                    {
                        // Unlike PDF and SVG, the JPG is copied as image data rather than as a
                        // file reference, so its bytes are read here and passed to
                        // ImageToClipboard; an empty file is skipped because there is nothing to
                        // decode.
                        var fileBytes = File.ReadAllBytes(JPG);
                        if (fileBytes.Length > 0)
                        {
                            Thread staThread = new Thread(this.ImageToClipboard);
                            staThread.SetApartmentState(ApartmentState.STA);
                            staThread.Start(new object[] { fileBytes });
                            staThread.Join();
                        }
                    }
                }
                else
                {
                    if (ParentActionCombobox.SelectedIndex == 2)
                    {
                        var dlg = new SaveFileDialog();
                        dlg.FileName = Filename + ".jpg";
                        dlg.Filter = "JPG files (*.jpg)|*.jpg";

                        if (dlg.ShowDialog() == DialogResult.OK)
                        {
                            byte[] fileBytes = File.ReadAllBytes(JPG);
                            File.WriteAllBytes(dlg.FileName, fileBytes);
                        }
                    }
                }
            }
        }

        public void panel_Paint(object sender, PaintEventArgs e)
        {
           Graphics graphics = e.Graphics;
           // One is subtracted because DrawRectangle covers width+1 by height+1 pixels; for a
           // 260x270 panel the border runs from 0,0 to 259,269 and stays inside the client area.
           int height = ((Panel)sender).Height - 1;
           int width = ((Panel)sender).Width - 1;
           var pen = new Pen(Color.Black);
           graphics.DrawRectangle(pen, 0, 0, width, height);
           pen.Dispose();
        }

        /// <summary>
        /// Puts the single path on the clipboard as a file drop list, so pasting in a file manager
        /// copies the file itself. It expects an object array whose first element is the path and
        /// must run on an STA thread.
        /// </summary>
        public void FileToClipboard(object argv)
        {
            var arguments = (object[])argv;
            string file = (string)arguments[0];

            var sc = new System.Collections.Specialized.StringCollection();
            sc.Add(file);
            WindowsClipboard.SetFileDropList(sc);
        }

        public void ImageToClipboard(object argv)
        {
            var arguments = (object[])argv;
            // Expects an object array whose first element holds the encoded image bytes.
            var ms = new MemoryStream((byte[])arguments[0]);
            var bmp = new BitmapImage();
            bmp.BeginInit();
            bmp.StreamSource = ms;
            // OnLoad decodes the whole image during EndInit, so the memory stream is no longer
            // needed afterwards; Freeze makes the bitmap read-only before it is handed to the
            // clipboard.
            bmp.CacheOption = BitmapCacheOption.OnLoad;
            bmp.EndInit();
            bmp.Freeze();

            WindowsClipboard.SetImage(bmp);
        }

        /// <summary>
        /// Builds a new panel on each call from the bundle's current state, so the constructor's
        /// file lookups must already be complete.
        /// </summary>
        public Panel CreateControl()
        {
            Panel panel = new Panel();
            panel.Size = new Size(260, 270);
            panel.Paint += new PaintEventHandler(this.panel_Paint);

            Label labFilename = new Label();
            labFilename.Left = 5;
            labFilename.Top = 5;
            labFilename.Size = new Size(panel.Width - 10, 25);
            labFilename.Text = Filename;
            labFilename.TextAlign = ContentAlignment.MiddleCenter;
            panel.Controls.Add(labFilename);

            PictureBox pictureBox = new PictureBox();
            pictureBox.Size = new Size(200, 200);
            // Centres the 200x200 picture box: 260/2 - 200/2 = 30. With the label ending at 30,
            // the picture box spans 35 to 235 and the buttons start at 240.
            pictureBox.Left = panel.Width/2 - pictureBox.Width/2;
            pictureBox.Top = labFilename.Bottom + 5;
            pictureBox.Image = Image;
            panel.Controls.Add(pictureBox);

            Button buttonPdf = new Button();
            // Anchoring to bottom and right keeps the buttons' distance to those edges if the
            // panel is resized.
            buttonPdf.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonPdf.Size = new Size(29, 29);
            // Places the group of three 29-pixel buttons with 5-pixel gaps (97 pixels) roughly
            // centred: 130 - 43.5 - 5 = 81.5, truncated to 81. Size must be set before this line
            // because the width feeds the formula.
            buttonPdf.Left = (int)(panel.Width * 0.5 - buttonPdf.Width * 1.5 - 5);
            buttonPdf.Top = pictureBox.Bottom + 5;
            buttonPdf.Name = "buttonPdf";
            buttonPdf.TabIndex = 0;
            buttonPdf.UseVisualStyleBackColor = true;
            buttonPdf.Image = this.pdfButtonImage_;
            buttonPdf.Click += new System.EventHandler(this.buttonPdf_Click);
            if (String.IsNullOrEmpty(PDF))
            {
                buttonPdf.Enabled = false;
            }

            Button buttonSvg = new Button();
            buttonSvg.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            // Each next button sits 5 pixels right of the previous one, so the SVG button lands at
            // 115 and the JPG button at 149, all on the PDF button's row.
            buttonSvg.Location = new Point(buttonPdf.Size.Width + buttonPdf.Location.X + 5, buttonPdf.Top);
            buttonSvg.Name = "buttonSvg";
            buttonSvg.Size = new Size(29, 29);
            buttonSvg.TabIndex = 0;
            buttonSvg.UseVisualStyleBackColor = true;
            buttonSvg.Image = this.svgButtonImage_;
            buttonSvg.Click += new System.EventHandler(this.buttonSvg_Click);
            if (String.IsNullOrEmpty(SVG))
            {
                buttonSvg.Enabled = false;
            }

            Button buttonJpg = new Button();
            buttonJpg.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            buttonJpg.Location = new Point(buttonSvg.Size.Width + buttonSvg.Location.X + 5, buttonPdf.Top);
            buttonJpg.Name = "buttonJpg";
            buttonJpg.Size = new Size(29, 29);
            buttonJpg.TabIndex = 0;
            buttonJpg.UseVisualStyleBackColor = true;
            buttonJpg.Image = this.jpgButtonImage_;
            buttonJpg.Click += new System.EventHandler(this.buttonJpg_Click);
            if (String.IsNullOrEmpty(JPG))
            {
                buttonJpg.Enabled = false;
            }

            panel.Controls.Add(buttonPdf);
            panel.Controls.Add(buttonSvg);
            panel.Controls.Add(buttonJpg);
            return panel;
        }
    }
}
