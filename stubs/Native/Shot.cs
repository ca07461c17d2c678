// Stand-in for the native fish-eye shot renderer: a plain renderer that computes its images from
// the scene and the camera. A shot is an unmanaged struct (a camera over a scene); its image is
// handed out as a native pointer and written as ICO, SVG, JPG or PDF.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using SnapshotLib.Scene;

namespace ZenveRix.FishEye
{
    public unsafe struct Shot
    {
        public enum ImageWriteFormat { FE_IF_ICO, FE_IF_SVG, FE_IF_JPG, FE_IF_PDF }

        private Scene3D* scene_;
        // Position, direction and view up.
        private fixed double camera_[9];

        public static Shot* Create(Scene3D* scene, double px, double py, double pz,
            double dx, double dy, double dz, double ux, double uy, double uz)
        {
            var shot = (Shot*)Marshal.AllocHGlobal(sizeof(Shot));
            shot->scene_ = scene;
            double[] camera = { px, py, pz, dx, dy, dz, ux, uy, uz };
            for (int i = 0; i < 9; i++)
            {
                shot->camera_[i] = camera[i];
            }
            return shot;
        }

        public static void Release(Shot* shot)
        {
            Marshal.FreeHGlobal((IntPtr)shot);
        }

        /// <summary>
        /// The scene in an equidistant 180-degree fish-eye projection on a square of the given
        /// size: style 0 fills the figures, 1 draws their frames, 2 fills them translucent.
        /// Free the image with ReleaseImage.
        /// </summary>
        public static void* CreateImage(Shot* shot, int size, int style, bool reflectX, bool reflectY,
            string background, string[] captions)
        {
            var image = new ShotImage(size, style, background, captions);
            double* c = shot->camera_;
            var camera = new Camera(new[] { c[0], c[1], c[2] }, new[] { c[3], c[4], c[5] }, new[] { c[6], c[7], c[8] });
            Scene3D* scene = shot->scene_;
            var figures = new List<KeyValuePair<double, Figure>>();
            for (int i = 0; i < scene->TriangleCount; i++)
            {
                double* t = scene->Triangle(i);
                var corners = new[] { new[] { t[0], t[1], t[2] }, new[] { t[3], t[4], t[5] }, new[] { t[6], t[7], t[8] } };
                if (corners.All(p => camera.Depth(p) <= 0))
                {
                    continue;
                }
                var outline = new List<PointF>();
                for (int edge = 0; edge < 3; edge++)
                {
                    // Straight edges bend in a fish-eye image, so each is drawn through points
                    // along it.
                    double[] a = corners[edge], b = corners[(edge + 1) % 3];
                    for (int step = 0; step < EdgeSteps; step++)
                    {
                        double k = (double)step / EdgeSteps;
                        PointF p = camera.Project(new[] { a[0] + (b[0] - a[0]) * k, a[1] + (b[1] - a[1]) * k, a[2] + (b[2] - a[2]) * k }, size);
                        outline.Add(new PointF(reflectX ? size - p.X : p.X, reflectY ? size - p.Y : p.Y));
                    }
                }
                var centre = new[] { (t[0] + t[3] + t[6]) / 3, (t[1] + t[4] + t[7]) / 3, (t[2] + t[5] + t[8]) / 3 };
                var figure = new Figure { Outline = outline.ToArray(), Shade = camera.Shade(corners, centre) };
                figures.Add(new KeyValuePair<double, Figure>(camera.Distance(centre), figure));
            }
            // Far figures first, so nearer ones cover them.
            image.Figures.AddRange(figures.OrderByDescending(f => f.Key).Select(f => f.Value));
            return (void*)GCHandle.ToIntPtr(GCHandle.Alloc(image));
        }

        public static void ReleaseImage(void* image)
        {
            GCHandle.FromIntPtr((IntPtr)image).Free();
        }

        public static void WriteImage(void* image, string filepath, ImageWriteFormat format)
        {
            var shotImage = (ShotImage)GCHandle.FromIntPtr((IntPtr)image).Target;
            switch (format)
            {
                case ImageWriteFormat.FE_IF_SVG:
                    File.WriteAllText(filepath, shotImage.ToSvg());
                    break;
                case ImageWriteFormat.FE_IF_JPG:
                    using (var bitmap = shotImage.ToBitmap())
                    {
                        bitmap.Save(filepath, ImageFormat.Jpeg);
                    }
                    break;
                case ImageWriteFormat.FE_IF_PDF:
                    File.WriteAllBytes(filepath, shotImage.ToPdf());
                    break;
                default:
                    File.WriteAllBytes(filepath, shotImage.ToIco());
                    break;
            }
        }

        private const int EdgeSteps = 8;
    }

    internal class Figure
    {
        public PointF[] Outline;
        public int Shade;
    }

    internal class Camera
    {
        private readonly double[] position_, forward_, up_, right_;

        public Camera(double[] position, double[] direction, double[] viewUp)
        {
            position_ = position;
            forward_ = Normalize(direction);
            up_ = Normalize(Sub(viewUp, Mul(forward_, Dot(viewUp, forward_))));
            right_ = Cross(forward_, up_);
        }

        public double Depth(double[] point)
        {
            return Dot(Sub(point, position_), forward_);
        }

        public double Distance(double[] point)
        {
            var v = Sub(point, position_);
            return Math.Sqrt(Dot(v, v));
        }

        /// <summary>Equidistant: the angle off the view axis, 0 to 90 degrees, maps to the radius.</summary>
        public PointF Project(double[] point, int size)
        {
            var v = Sub(point, position_);
            double x = Dot(v, right_), y = Dot(v, up_);
            double theta = Math.Atan2(Math.Sqrt(x * x + y * y), Dot(v, forward_));
            double radius = theta / (Math.PI / 2) * size / 2;
            double phi = Math.Atan2(y, x);
            return new PointF((float)(size / 2.0 + radius * Math.Cos(phi)), (float)(size / 2.0 - radius * Math.Sin(phi)));
        }

        /// <summary>Grey level: figures seen face-on are lighter than those seen edge-on.</summary>
        public int Shade(double[][] corners, double[] centre)
        {
            var normal = Cross(Sub(corners[1], corners[0]), Sub(corners[2], corners[0]));
            double length = Math.Sqrt(Dot(normal, normal));
            double facing = length > 0 ? Math.Abs(Dot(normal, Normalize(Sub(centre, position_)))) / length : 0;
            return (int)(90 + 140 * facing);
        }

        private static double[] Sub(double[] a, double[] b) { return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] }; }

        private static double[] Mul(double[] a, double k) { return new[] { a[0] * k, a[1] * k, a[2] * k }; }

        private static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }

        private static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        private static double[] Normalize(double[] a) { return Mul(a, 1 / Math.Sqrt(Dot(a, a))); }
    }

    internal class ShotImage
    {
        private readonly int size_;
        private readonly int style_;
        private readonly string background_;
        private readonly string[] captions_;

        public ShotImage(int size, int style, string background, string[] captions)
        {
            size_ = size;
            style_ = style;
            background_ = background;
            captions_ = captions ?? new string[0];
        }

        public List<Figure> Figures { get; } = new List<Figure>();

        private bool HasBackground { get { return !string.IsNullOrEmpty(background_) && File.Exists(background_); } }

        private int FillAlpha { get { return style_ == 0 ? 255 : style_ == 2 ? 90 : 0; } }

        private float FontSize { get { return Math.Max(8, size_ / 48f); } }

        public Bitmap ToBitmap()
        {
            var bitmap = new Bitmap(size_, size_);
            using (var graphics = Graphics.FromImage(bitmap))
            using (var clip = new GraphicsPath())
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(Color.White);
                if (HasBackground)
                {
                    using (var background = Image.FromFile(background_))
                    {
                        graphics.DrawImage(background, 0, 0, size_, size_);
                    }
                }
                clip.AddEllipse(0, 0, size_, size_);
                graphics.SetClip(clip);
                foreach (var figure in Figures)
                {
                    if (FillAlpha > 0)
                    {
                        using (var brush = new SolidBrush(Color.FromArgb(FillAlpha, figure.Shade, figure.Shade, figure.Shade)))
                        {
                            graphics.FillPolygon(brush, figure.Outline);
                        }
                    }
                    graphics.DrawPolygon(Pens.Black, figure.Outline);
                }
                graphics.ResetClip();
                graphics.DrawEllipse(Pens.Black, 0, 0, size_ - 1, size_ - 1);
                using (var font = new Font(FontFamily.GenericSansSerif, FontSize, GraphicsUnit.Pixel))
                {
                    for (int i = 0; i < captions_.Length; i++)
                    {
                        graphics.DrawString(captions_[i], font, Brushes.Black, 4, CaptionTop(i));
                    }
                }
            }
            return bitmap;
        }

        private float CaptionTop(int line)
        {
            return size_ - (captions_.Length - line) * FontSize * 1.3f - 4;
        }

        public string ToSvg()
        {
            var svg = new StringBuilder();
            svg.AppendFormat(CultureInfo.InvariantCulture,
                "<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\" width=\"{0}\" height=\"{0}\" viewBox=\"0 0 {0} {0}\">\n", size_);
            svg.AppendFormat("<rect width=\"{0}\" height=\"{0}\" fill=\"white\"/>\n", size_);
            if (HasBackground)
            {
                string mime = Path.GetExtension(background_).ToLowerInvariant() == ".png" ? "image/png" : "image/jpeg";
                svg.AppendFormat("<image x=\"0\" y=\"0\" width=\"{0}\" height=\"{0}\" preserveAspectRatio=\"none\" xlink:href=\"data:{1};base64,{2}\"/>\n",
                    size_, mime, Convert.ToBase64String(File.ReadAllBytes(background_)));
            }
            double r = size_ / 2.0;
            svg.AppendFormat(CultureInfo.InvariantCulture, "<clipPath id=\"view\"><circle cx=\"{0}\" cy=\"{0}\" r=\"{0}\"/></clipPath>\n<g clip-path=\"url(#view)\">\n", r);
            foreach (var figure in Figures)
            {
                string points = string.Join(" ", figure.Outline.Select(p => string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##}", p.X, p.Y)));
                svg.AppendFormat(CultureInfo.InvariantCulture, "<polygon points=\"{0}\" fill=\"rgb({1},{1},{1})\" fill-opacity=\"{2:0.##}\" stroke=\"black\"/>\n",
                    points, figure.Shade, FillAlpha / 255.0);
            }
            svg.AppendFormat(CultureInfo.InvariantCulture, "</g>\n<circle cx=\"{0}\" cy=\"{0}\" r=\"{1}\" fill=\"none\" stroke=\"black\"/>\n", r, r - 0.5);
            for (int i = 0; i < captions_.Length; i++)
            {
                svg.AppendFormat(CultureInfo.InvariantCulture, "<text x=\"4\" y=\"{0:0.#}\" font-family=\"sans-serif\" font-size=\"{1:0.#}\">{2}</text>\n",
                    CaptionTop(i) + FontSize, FontSize, SecurityElement.Escape(captions_[i]));
            }
            svg.Append("</svg>\n");
            return svg.ToString();
        }

        /// <summary>One page holding the picture as a JPEG image.</summary>
        public byte[] ToPdf()
        {
            byte[] jpeg;
            using (var bitmap = ToBitmap())
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            string content = string.Format("q {0} 0 0 {0} 0 0 cm /Im0 Do Q", size_);
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                string.Format("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 {0} {0}] /Resources << /XObject << /Im0 4 0 R >> >> /Contents 5 0 R >>", size_),
                string.Format("<< /Type /XObject /Subtype /Image /Width {0} /Height {0} /ColorSpace /DeviceRGB /BitsPerComponent 8 /Filter /DCTDecode /Length {1} >>\nstream\n", size_, jpeg.Length),
                string.Format("<< /Length {0} >>\nstream\n{1}\nendstream", content.Length, content),
            };
            using (var pdf = new MemoryStream())
            {
                var offsets = new List<long>();
                Action<string> write = text => { var bytes = Encoding.ASCII.GetBytes(text); pdf.Write(bytes, 0, bytes.Length); };
                write("%PDF-1.4\n");
                for (int i = 0; i < objects.Length; i++)
                {
                    offsets.Add(pdf.Position);
                    write(string.Format("{0} 0 obj\n{1}", i + 1, objects[i]));
                    if (i == 3)
                    {
                        pdf.Write(jpeg, 0, jpeg.Length);
                        write("\nendstream");
                    }
                    write("\nendobj\n");
                }
                long xref = pdf.Position;
                write(string.Format("xref\n0 {0}\n0000000000 65535 f \n", objects.Length + 1));
                foreach (var offset in offsets)
                {
                    write(string.Format("{0:0000000000} 00000 n \n", offset));
                }
                write(string.Format("trailer\n<< /Size {0} /Root 1 0 R >>\nstartxref\n{1}\n%%EOF\n", objects.Length + 1, xref));
                return pdf.ToArray();
            }
        }

        /// <summary>A 32-bit icon: header, one directory entry, then the bitmap bottom-up.</summary>
        public byte[] ToIco()
        {
            using (var bitmap = ToBitmap())
            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                int maskRow = (size_ + 31) / 32 * 4;
                int dataSize = 40 + size_ * size_ * 4 + maskRow * size_;
                writer.Write((short)0);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write((byte)(size_ % 256));
                writer.Write((byte)(size_ % 256));
                writer.Write((byte)0);
                writer.Write((byte)0);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(dataSize);
                writer.Write(22);
                writer.Write(40);
                writer.Write(size_);
                writer.Write(size_ * 2);
                writer.Write((short)1);
                writer.Write((short)32);
                writer.Write(0);
                writer.Write(size_ * size_ * 4 + maskRow * size_);
                writer.Write(new byte[16]);
                for (int y = size_ - 1; y >= 0; y--)
                {
                    for (int x = 0; x < size_; x++)
                    {
                        writer.Write(bitmap.GetPixel(x, y).ToArgb());
                    }
                }
                writer.Write(new byte[maskRow * size_]);
                return stream.ToArray();
            }
        }
    }
}
