// Stand-in for SemiconductorVisionAlgorithm, the maker's vision algorithm library: plain
// implementations that compute every answer from their inputs. Calibration comes from Calib.xml
// beside the program; templates are binary PGM files; matching does not search rotation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using SemiconductorVisionAlgorithm.SemiCalib;
using SemiconductorVisionAlgorithm.SemiParams;

namespace SemiconductorVisionAlgorithm.SemiParams
{
    public struct Point
    {
        public double X;
        public double Y;

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// An 8-bit grey image of Height rows of Width bytes at Ptr.
    /// </summary>
    public class Camera
    {
        public Camera()
        {
        }

        public Camera(int height, int width, string type, IntPtr ptr)
        {
            Height = height;
            Width = width;
            Ptr = ptr;
        }

        public IntPtr Ptr { get; set; }
        public int Height { get; set; }
        public int Width { get; set; }

        internal byte[] ReadPixels()
        {
            byte[] pixels = new byte[Width * Height];
            Marshal.Copy(Ptr, pixels, 0, pixels.Length);
            return pixels;
        }

        /// <summary>
        /// Midpoint of the darkest and brightest grey value; NaN for a flat image.
        /// </summary>
        internal static double Midpoint(byte[] pixels)
        {
            int min = pixels.Min(), max = pixels.Max();
            return min == max ? double.NaN : (min + max) / 2.0;
        }
    }

    /// <summary>
    /// A found match.
    /// </summary>
    public class Template
    {
    }

    /// <summary>
    /// X is a row and Y a column.
    /// </summary>
    public class Rectangle1
    {
        public double Start_X;
        public double Start_Y;
        public double End_X;
        public double End_Y;
    }

    public class SensorFocus
    {
        public Camera[] Images;
        public double Zstpos;
        public double Step;
        public int Kerner;
        public double Sigma;
    }
}

namespace SemiconductorVisionAlgorithm.SemiComAlgorithm
{
    public class ComAlgorithm
    {
        /// <summary>
        /// Angle of the line in radians, folded into (-pi/2, pi/2].
        /// </summary>
        public void CalculateLineOrientation(double row1, double col1, double row2, double col2, out double phi)
        {
            phi = Math.Atan2(row2 - row1, col2 - col1);
            if (phi > Math.PI / 2)
                phi -= Math.PI;
            else if (phi <= -Math.PI / 2)
                phi += Math.PI;
        }

        public void CalculateLineDeg(double rad, out double deg)
        {
            deg = rad * 180 / Math.PI;
        }

        /// <summary>
        /// Rotates point counter-clockwise by angleDeg degrees about centre.
        /// </summary>
        public void CalculateCentreRotation(Point point, Point centre, double angleDeg, out Point rotated)
        {
            double rad = angleDeg * Math.PI / 180;
            double dx = point.X - centre.X, dy = point.Y - centre.Y;
            rotated = new Point(centre.X + dx * Math.Cos(rad) - dy * Math.Sin(rad), centre.Y + dx * Math.Sin(rad) + dy * Math.Cos(rad));
        }

        /// <summary>
        /// Least-squares circle through the points; false for fewer than 3 or collinear points.
        /// </summary>
        public bool FitCircle(double[] xs, double[] ys, out double cx, out double cy, out double r)
        {
            cx = cy = r = 0;
            int n = xs.Length;
            if (n < 3 || ys.Length != n)
                return false;
            double mx = xs.Average(), my = ys.Average();
            double suu = 0, svv = 0, suv = 0, suuu = 0, svvv = 0, suvv = 0, svuu = 0;
            for (int i = 0; i < n; i++)
            {
                double u = xs[i] - mx, v = ys[i] - my;
                suu += u * u;
                svv += v * v;
                suv += u * v;
                suuu += u * u * u;
                svvv += v * v * v;
                suvv += u * v * v;
                svuu += v * u * u;
            }
            double det = suu * svv - suv * suv;
            if (det <= 1e-12 * (suu + svv) * (suu + svv))
                return false;
            double uc = 0.5 * ((suuu + suvv) * svv - (svvv + svuu) * suv) / det;
            double vc = 0.5 * ((svvv + svuu) * suu - (suuu + suvv) * suv) / det;
            cx = uc + mx;
            cy = vc + my;
            r = Math.Sqrt(uc * uc + vc * vc + (suu + svv) / n);
            return true;
        }
    }
}

namespace SemiconductorVisionAlgorithm.SemiCalib
{
    /// <summary>
    /// The contents of Calib.xml.
    /// </summary>
    [XmlRoot("Calib")]
    public class CalibConfig
    {
        [XmlElement("Camera")]
        public List<CameraCalib> Cameras = new List<CameraCalib>();
    }

    /// <summary>
    /// One camera's calibration: scale in mm per pixel, image size, offset of its centre from the
    /// motion calibration camera, and the rotation centre.
    /// </summary>
    public class CameraCalib
    {
        public string Name;
        public double ScaleX;
        public double ScaleY;
        public int Width;
        public int Height;
        public double OffsetX;
        public double OffsetY;
        public double RotateCentreX;
        public double RotateCentreY;
    }

    public class CalibManager
    {
        public static readonly string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calib.xml");

        /// <summary>
        /// The camera's calibration, or null when Calib.xml has none for it.
        /// </summary>
        internal static CameraCalib Find(string cameraName)
        {
            return Load().Find(c => c.Name == cameraName);
        }

        /// <summary>
        /// Every camera in Calib.xml, read anew so that a new calibration counts at once.
        /// </summary>
        private static List<CameraCalib> Load()
        {
            if (!File.Exists(FileName))
                return new List<CameraCalib>();
            using (FileStream fs = File.OpenRead(FileName))
            {
                return ((CalibConfig)new XmlSerializer(typeof(CalibConfig)).Deserialize(fs)).Cameras;
            }
        }

        /// <summary>
        /// Pixel (X = column, Y = row) to real: the offset from the image centre, scaled, plus
        /// the camera's offset.
        /// </summary>
        internal static Point PixelToReal(CameraCalib calib, Point pixel, Point origin)
        {
            return new Point(origin.X + (pixel.X - calib.Width / 2.0) * calib.ScaleX, origin.Y + (pixel.Y - calib.Height / 2.0) * calib.ScaleY);
        }

        /// <summary>
        /// point + sign * (O_src - O_des).
        /// </summary>
        private static bool Shift(string sourceCamera, string destCamera, Point point, int sign, out Point result)
        {
            List<CameraCalib> cameras = Load();
            CameraCalib source = cameras.Find(c => c.Name == sourceCamera), dest = cameras.Find(c => c.Name == destCamera);
            result = point;
            if (source == null || dest == null)
                return false;
            result = new Point(point.X + sign * (source.OffsetX - dest.OffsetX), point.Y + sign * (source.OffsetY - dest.OffsetY));
            return true;
        }

        public bool get_real_by_ruler(string sourceCamera, string destCamera, Point point, out Point result)
        {
            return Shift(sourceCamera, destCamera, point, 1, out result);
        }

        public bool get_ruler_by_real(string sourceCamera, string destCamera, Point point, out Point result)
        {
            return Shift(sourceCamera, destCamera, point, -1, out result);
        }

        public bool sensor_convert_sensor(string sourceCamera, string destCamera, bool firstIn, Point point, out Point result)
        {
            return Shift(sourceCamera, destCamera, point, 1, out result);
        }

        public bool get_real_by_ruler(string camera, Point pixel, out Point result)
        {
            CameraCalib calib = Find(camera);
            result = pixel;
            if (calib == null)
                return false;
            result = PixelToReal(calib, pixel, new Point(calib.OffsetX, calib.OffsetY));
            return true;
        }

        /// <summary>
        /// The ruler position that brings the pixel to the image centre.
        /// </summary>
        public bool approch_image_centre(string camera, int index, Point pixel, Point ruler, out Point result)
        {
            CameraCalib calib = Find(camera);
            result = ruler;
            if (calib == null)
                return false;
            result = new Point(ruler.X - (pixel.X - calib.Width / 2.0) * calib.ScaleX, ruler.Y - (pixel.Y - calib.Height / 2.0) * calib.ScaleY);
            return true;
        }

        public bool get_pixel_scale(string camera, int index, out double scaleX, out double scaleY)
        {
            CameraCalib calib = Find(camera);
            scaleX = calib == null ? 0 : calib.ScaleX;
            scaleY = calib == null ? 0 : calib.ScaleY;
            return calib != null;
        }

        public void get_plate_rotate_centre(string camera, int index, out double x, out double y)
        {
            CameraCalib calib = Find(camera);
            if (calib == null)
                throw new InvalidOperationException("Camera '" + camera + "' has no calibration");
            x = calib.RotateCentreX;
            y = calib.RotateCentreY;
        }

        /// <summary>
        /// In each row, the first column where the grey value crosses the midpoint into the wafer
        /// (bright on dark, or dark on bright with backlight). Pixels come out as (row, col).
        /// </summary>
        public bool calib_wafer_edge(Camera image, string camera, int index, Point point, string recipePath, out Point[] edge, out Point[] edgePixel, bool backlight)
        {
            List<Point> edges = new List<Point>(), pixelEdges = new List<Point>();
            edge = new Point[0];
            edgePixel = new Point[0];
            CameraCalib calib = Find(camera);
            if (calib == null)
                return false;
            byte[] pixels = image.ReadPixels();
            double mid = Camera.Midpoint(pixels);
            if (double.IsNaN(mid))
                return false;
            for (int row = 0; row < image.Height; row++)
            {
                for (int col = 1; col < image.Width; col++)
                {
                    bool before = pixels[row * image.Width + col - 1] > mid, now = pixels[row * image.Width + col] > mid;
                    if (before != now && now != backlight)
                    {
                        pixelEdges.Add(new Point(row, col));
                        edges.Add(PixelToReal(calib, new Point(col, row), point));
                        break;
                    }
                }
            }
            edge = edges.ToArray();
            edgePixel = pixelEdges.ToArray();
            return edges.Count > 0;
        }

        /// <summary>
        /// Per image, the mean squared difference of neighbouring pixels and the standard
        /// deviation of the grey values; z is taken at the image with the largest gradient.
        /// </summary>
        public bool get_focus_pos(Camera[] images, SensorFocus focus, out double z, out double[] gradient, out double[] deviation)
        {
            int count = images == null ? 0 : images.Length;
            z = 0;
            gradient = new double[count];
            deviation = new double[count];
            if (count == 0)
                return false;
            for (int i = 0; i < count; i++)
            {
                byte[] pixels = images[i].ReadPixels();
                int width = images[i].Width;
                double sum = 0;
                int pairs = 0;
                for (int p = 0; p < pixels.Length; p++)
                {
                    if ((p + 1) % width != 0)
                    {
                        sum += Math.Pow(pixels[p + 1] - pixels[p], 2);
                        pairs++;
                    }
                    if (p + width < pixels.Length)
                    {
                        sum += Math.Pow(pixels[p + width] - pixels[p], 2);
                        pairs++;
                    }
                }
                gradient[i] = pairs == 0 ? 0 : sum / pairs;
                double mean = pixels.Average(b => (double)b);
                deviation[i] = Math.Sqrt(pixels.Average(b => (b - mean) * (b - mean)));
            }
            z = focus.Zstpos + focus.Step * Array.IndexOf(gradient, gradient.Max());
            return true;
        }

        /// <summary>
        /// Writes the image as an 8-bit grey BMP.
        /// </summary>
        public void WriteImage(Camera image, string path)
        {
            byte[] pixels = image.ReadPixels();
            int stride = (image.Width + 3) / 4 * 4;
            int offset = 14 + 40 + 256 * 4;
            using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(Encoding.ASCII.GetBytes("BM"));
                writer.Write(offset + stride * image.Height);
                writer.Write(0);
                writer.Write(offset);
                writer.Write(40);
                writer.Write(image.Width);
                writer.Write(image.Height);
                writer.Write((short)1);
                writer.Write((short)8);
                writer.Write(0);
                writer.Write(stride * image.Height);
                writer.Write(2835);
                writer.Write(2835);
                writer.Write(256);
                writer.Write(0);
                for (int i = 0; i < 256; i++)
                    writer.Write(new byte[] { (byte)i, (byte)i, (byte)i, 0 });
                for (int row = image.Height - 1; row >= 0; row--)
                {
                    writer.Write(pixels, row * image.Width, image.Width);
                    writer.Write(new byte[stride - image.Width]);
                }
            }
        }
    }
}

namespace SemiconductorVisionAlgorithm.SemiWaferRecip
{
    public class WaferRecips
    {
        private const double MinScore = 0.8;

        /// <summary>
        /// Best match of the recipe's template; the centre comes out as (row, col) in pixels and,
        /// through the camera's calibration, as X, Y around point.
        /// </summary>
        public bool match_image(Camera image, string camera, string recipePath, Point point, out Template template, out Point[] newCoord, out double angle, out double score, out Rectangle1 rect, out Point newCoordPixel)
        {
            template = null;
            newCoord = new Point[0];
            angle = 0;
            score = 0;
            rect = null;
            newCoordPixel = new Point();
            CameraCalib calib = CalibManager.Find(camera);
            if (calib == null)
                return false;
            List<Match> matches = FindMatches(image, recipePath, false);
            if (matches.Count == 0)
                return false;
            Match best = matches[0];
            template = new Template();
            score = best.Score;
            rect = best.Rect;
            newCoordPixel = new Point((rect.Start_X + rect.End_X) / 2, (rect.Start_Y + rect.End_Y) / 2);
            newCoord = new Point[] { newCoordPixel, CalibManager.PixelToReal(calib, new Point(newCoordPixel.Y, newCoordPixel.X), point) };
            return true;
        }

        /// <summary>
        /// Every non-overlapping place that matches the template, or only the best one.
        /// </summary>
        public bool match_image(Camera image, string recipePath, out Template[] templates, out double[] scores, out Rectangle1[] rects, bool all)
        {
            List<Match> matches = FindMatches(image, recipePath, all);
            templates = matches.Select(m => new Template()).ToArray();
            scores = matches.Select(m => m.Score).ToArray();
            rects = matches.Select(m => m.Rect).ToArray();
            return matches.Count > 0;
        }

        /// <summary>
        /// The pixels brighter than the midpoint: centre their centroid (X = column, Y = row),
        /// radius that of a disc of the same area.
        /// </summary>
        public bool edge_all_view_contour(Camera image, string recipePath, out double radius, out Point centre)
        {
            radius = 0;
            centre = new Point();
            byte[] pixels = image.ReadPixels();
            double mid = Camera.Midpoint(pixels);
            if (double.IsNaN(mid))
                return false;
            double count = 0, sumRow = 0, sumCol = 0;
            for (int p = 0; p < pixels.Length; p++)
            {
                if (pixels[p] > mid)
                {
                    count++;
                    sumRow += p / image.Width;
                    sumCol += p % image.Width;
                }
            }
            centre = new Point(sumCol / count, sumRow / count);
            radius = Math.Sqrt(count / Math.PI);
            return true;
        }

        private class Match
        {
            public double Score;
            public Rectangle1 Rect;
        }

        /// <summary>
        /// Exhaustive search; score = 1 - mean absolute grey difference / 255, kept from 0.8 up,
        /// best first, each kept place overlapping no better one.
        /// </summary>
        private static List<Match> FindMatches(Camera image, string recipePath, bool all)
        {
            byte[] model = ReadTemplate(recipePath, out int modelWidth, out int modelHeight);
            byte[] pixels = image.ReadPixels();
            double maxDifference = (1 - MinScore) * 255 * model.Length;
            List<Match> found = new List<Match>();
            for (int row = 0; row + modelHeight <= image.Height; row++)
            {
                for (int col = 0; col + modelWidth <= image.Width; col++)
                {
                    double difference = 0;
                    for (int i = 0; i < model.Length && difference <= maxDifference; i++)
                        difference += Math.Abs(pixels[(row + i / modelWidth) * image.Width + col + i % modelWidth] - model[i]);
                    if (difference <= maxDifference)
                        found.Add(new Match { Score = 1 - difference / (255.0 * model.Length), Rect = new Rectangle1 { Start_X = row, Start_Y = col, End_X = row + modelHeight - 1, End_Y = col + modelWidth - 1 } });
                }
            }
            List<Match> kept = new List<Match>();
            foreach (Match match in found.OrderByDescending(m => m.Score))
            {
                if (kept.All(k => Math.Abs(k.Rect.Start_X - match.Rect.Start_X) >= modelHeight || Math.Abs(k.Rect.Start_Y - match.Rect.Start_Y) >= modelWidth))
                    kept.Add(match);
                if (!all && kept.Count == 1)
                    break;
            }
            return kept;
        }

        /// <summary>
        /// The template is the first file in recipePath, a binary PGM (P5).
        /// </summary>
        private static byte[] ReadTemplate(string recipePath, out int width, out int height)
        {
            byte[] data = File.ReadAllBytes(Directory.GetFiles(recipePath).OrderBy(f => f, StringComparer.Ordinal).First());
            int pos = 0;
            if (Token(data, ref pos) != "P5")
                throw new InvalidDataException("Template is not a binary PGM");
            width = int.Parse(Token(data, ref pos));
            height = int.Parse(Token(data, ref pos));
            if (int.Parse(Token(data, ref pos)) > 255)
                throw new InvalidDataException("Template is not 8-bit");
            byte[] model = new byte[width * height];
            Array.Copy(data, pos + 1, model, 0, model.Length);
            return model;
        }

        private static string Token(byte[] data, ref int pos)
        {
            while (pos < data.Length && (char.IsWhiteSpace((char)data[pos]) || data[pos] == '#'))
            {
                if (data[pos] == '#')
                    while (pos < data.Length && data[pos] != '\n')
                        pos++;
                else
                    pos++;
            }
            int start = pos;
            while (pos < data.Length && !char.IsWhiteSpace((char)data[pos]))
                pos++;
            return Encoding.ASCII.GetString(data, start, pos - start);
        }
    }
}
