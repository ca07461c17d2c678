/*
 * Collects output settings and native shot pointers, then turns the main shot into images and
 * writes them to disk. The caller sets the properties and calls setMainShot before write, which
 * renders a full-size image and a small icon through Shot.CreateImage. It passes each image to
 * Shot.WriteImage under OutputFolder and OutputFilename, with an extension picked by format, and
 * then frees both images with Shot.ReleaseImage. write frees only the images it creates, not the
 * shots, so their owner must keep them alive until write returns.
 */
using System.Windows.Forms;
using ZenveRix.FishEye;
using ZenveRix.LocaleUtils;
using Autodesk.Revit.DB;
using ZenveRix.Utils;
using static ZenveRix.FishEye.Shot;
using System.Windows;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace Alviria.Revit.FishEye
{   
    unsafe partial class ShotCreator
    {
        /// <summary>
        /// Passed unchanged to Shot.CreateImage for both images; the constructor starts it at 1.
        /// </summary>
        public int ShotStyle { get; set; }
        public bool SVG { get; set; }
        public bool PDF { get; set; }
        public bool JPG { get; set; }

        public bool ReflectX { get; set; }
        public bool ReflectY { get; set; }

        public bool CreateLayout { get; set; }

        public string ContextFilepath { get; set; }
        public string DocumentTitle { get; set; }
        public string ViewTitle { get; set; }

        public string OutputFolder { get; set; }
        public string OutputFilename { get; set; }

        /// <summary>
        /// Raw pointer to a native Shot; while it is null both image builders return null and write
        /// produces no files.
        /// </summary>
        private void* mainShot_ = null;
        private void* additionalShot_ = null;

        public ShotCreator()
        {            
            ShotStyle = 1;

            SVG = false;
            PDF = false;
            JPG = false;

            ReflectX = false;
            ReflectY = false;

            CreateLayout = false;

            ContextFilepath = string.Empty;
            DocumentTitle = string.Empty;
            ViewTitle = string.Empty;

            OutputFolder = string.Empty;
            OutputFilename = string.Empty;
        }

        public void setMainShot(void* mainShot)
        {
            mainShot_ = mainShot;
        }

        public void setAdditionalShot(void* additionalShot)
        {
            additionalShot_ = additionalShot;
        }

        /// <summary>
        /// The output file name, without extension, of the shot made from the named camera.
        /// </summary>
        public static string GetShotFilename(string cameraName)
        {
            // For camera name "North" this yields "<prefix>-North", where the prefix is the
            // FISHEYE_CAMERA_SHOT_FILENAME_PREFIX constant.
            return string.Format("{0}-{1}", StringConstants.FISHEYE_CAMERA_SHOT_FILENAME_PREFIX, cameraName);
        }

        /// <summary>
        /// The image of the main shot in the chosen style, with the substrate captions when
        /// CreateLayout is set; null without a main shot.
        /// </summary>
        private void* createShotImage()
        {
            if (mainShot_ == null)
            {
                return null;
            }
            string[] captions = null;
            // Caption lines are built only for a layout; otherwise null is passed and the image
            // has none. The creation time comes from DateTime.Now, formatted by the current
            // culture.
            if (CreateLayout)
            {
                captions = new string[]
                {
                    string.Format("{0}: {1}", StringConstants.CREATED_BY_PROPERTY_NAME, StringConstants.APPLICATION_NAME),
                    string.Format("{0}: {1}", StringConstants.PROJECT_PROPERTY_NAME, DocumentTitle),
                    string.Format("{0}: {1}", StringConstants.VIEW_PROPERTY_NAME, ViewTitle),
                    string.Format("{0}: {1}", StringConstants.CREATION_TIME_PROPERTY_NAME, System.DateTime.Now)
                };
            }
            // Rendered at ShotImageSize with the same style, reflections and context file as the
            // icon, so the two images differ only in size and captions.
            return Shot.CreateImage((Shot*)mainShot_, ShotImageSize, ShotStyle, ReflectX, ReflectY, ContextFilepath, captions);
        }

        /// <summary>
        /// A small preview of the main shot, without captions, for the shots browser.
        /// </summary>
        private void* createIcoImage()
        {
            if (mainShot_ == null)
            {
                return null;
            }
            return Shot.CreateImage((Shot*)mainShot_, IcoImageSize, ShotStyle, ReflectX, ReflectY, ContextFilepath, null);
        }

        /// <summary>
        /// Any format other than ICO, SVG or JPG gets ".pdf"; for OutputFolder "out" and
        /// OutputFilename "shot", JPG writes out\shot.jpg.
        /// </summary>
        private void writeImage(void* image, ImageWriteFormat format)
        {
            string extension;
            switch (format)
            {
                case ImageWriteFormat.FE_IF_ICO: extension = ".ico"; break;
                case ImageWriteFormat.FE_IF_SVG: extension = ".svg"; break;
                case ImageWriteFormat.FE_IF_JPG: extension = ".jpg"; break;
                default: extension = ".pdf"; break;
            }
            Shot.WriteImage(image, System.IO.Path.Combine(OutputFolder, OutputFilename + extension), format);
        }

        private const int ShotImageSize = 1024;
        private const int IcoImageSize = 128;
                
        public void write()
        {
            void* img;

            void* ico = null;

            unsafe
            {
                // With none of SVG, JPG or PDF chosen nothing is rendered or written, not even the
                // icon.
                if (PDF || JPG || SVG) // image creation
                {                    
                    img = createShotImage();

                    ico = createIcoImage();

                    // Files are written only when both images exist; the icon goes first, then
                    // each chosen format, all under the same OutputFilename.
                    if (ico != null && img != null)
                    {
                        writeImage(ico, ImageWriteFormat.FE_IF_ICO);

                        if (SVG)
                        {
                            writeImage(img, ImageWriteFormat.FE_IF_SVG);
                        }

                        if (JPG)
                        {
                            writeImage(img, ImageWriteFormat.FE_IF_JPG);
                        }

                        if (PDF)
                        {
                            writeImage(img, ImageWriteFormat.FE_IF_PDF);
                        }
                    }

                    // Each image has its own null check, so one that was created is still freed
                    // when the other failed and nothing was written.
                    if (img != null)
                    {
                        Shot.ReleaseImage(img);
                    }

                    if (ico != null)
                    {
                        Shot.ReleaseImage(ico);
                    }
                }                
            }                
        }
    }
}
