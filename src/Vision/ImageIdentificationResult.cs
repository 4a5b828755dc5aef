/*
 * Holds one image recognition result: a centre in ruler-image coordinates, an angle, a score, a
 * bounding Rectangle, a cross point and an error text. Also defines the two-corner Rectangle
 * class. Clone builds an independent copy, including a new Rectangle, so either object can change
 * without affecting the other.
 */
using System.Windows;

namespace Zallavo.SemiFramework.DefaultConfig.Vision
{
    /// <summary>
    /// 图像识别结果
    /// </summary>
    public class ImageIdentificationResult
    {
        private double _angle = 0;//对准的目标角度
        private double _score = 0;//置信度
        private string _errString = "";
        private Rectangle _rectangle;
        /// <summary>
        /// Point is a struct, so the getters return copies. Code like result.Cross.X = 5 does not
        /// compile; a whole new Point must be assigned instead.
        /// </summary>
        private Point _cross = new Point();
        private Point _rulerCenter = new Point();//中心图坐标
        /// <summary>
        /// 对准的目标角度
        /// </summary>
        public double Angle
        {
            get { return _angle; }
            set { _angle = value; }
        }
        /// <summary>
        /// 置信度
        /// </summary>
        public double Score
        {
            get { return _score; }
            set { _score = value; }
        }
        public Rectangle Rectangle
        {
            get { return _rectangle; }
            set { _rectangle = value; }
        }
        public Point Cross
        {
            get { return _cross; }
            set { _cross = value; }
        }

        public Point RulerCenter
        {
            get { return _rulerCenter; }
            set { _rulerCenter = value; }
        }
        public string ErrString
        {
            get { return _errString; }
            set { _errString = value; }
        }

        /// <summary>
        /// The centre and cross coordinates are copied into the struct fields, but the rectangle
        /// reference is stored as it is, so the caller and this result share one Rectangle object.
        /// </summary>
        public ImageIdentificationResult(Point center, double angle, double score, Rectangle rectangle, Point cross,string errString = "")
        {
            _rulerCenter.X = center.X;
            _rulerCenter.Y = center.Y;
            _angle = angle;
            _score = score;
            _rectangle = rectangle;
            _cross.X = cross.X;
            _cross.Y = cross.Y;
            _errString = errString;
        }

        public ImageIdentificationResult Clone()
        {
            // Throws NullReferenceException if Rectangle has been set to null.
            ImageIdentificationResult result = new ImageIdentificationResult(new Point(RulerCenter.X, RulerCenter.Y), Angle, Score, this.Rectangle.Clone(), new Point(Cross.X, Cross.Y), ErrString);
            return result;
        }

    }


    public class Rectangle
    {
        private Point _startPoint = new Point();//矩形左上角图坐标
        private Point _endPoint = new Point();//矩形右下角图坐标

        public Point StartPoint
        {
            get { return _startPoint; }
            set { _startPoint = value; }
        }
        public Point EndPoint
        {
            get { return _endPoint; }
            set { _endPoint = value; }
        }
        /// <summary>
        /// The corners are stored exactly as given, with no reordering, so a start corner lying
        /// below and to the right of the end corner stays that way.
        /// </summary>
        public Rectangle(Point startPoint, Point endPoint)
        {
            _startPoint.X = startPoint.X;
            _startPoint.Y = startPoint.Y;
            _endPoint.X = endPoint.X;
            _endPoint.Y = endPoint.Y;
        }

        public Rectangle Clone()
        {
            // The Points are structs passed by value, so the clone's corners are independent
            // copies.
            Rectangle result = new Rectangle(_startPoint,_endPoint	);
            return result;
        }
    }
}
