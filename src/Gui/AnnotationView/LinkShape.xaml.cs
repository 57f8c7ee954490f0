using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ChaKi.Core.Model;

namespace ChaKi.Gui.AnnotationView
{
    /// <summary>
    /// Interaction logic for LinkShape.xaml
    /// </summary>
    public partial class LinkShape : UserControl
    {
        /// <summary>
        /// How far the arch rises above the higher of the two boxes.
        /// </summary>
        const double ArchHeight = 16;

        /// <summary>
        /// Half the width of the arrowhead; also the margin left and right of the curve.
        /// </summary>
        const double HeadSize = 4;

        public Link Source { get; set; }

        #region publice method

        /// <summary>
        /// Draws an arrow from the top centre of from to the top centre of to, arching above the
        /// higher box. Both boxes must already have their canvas position and size. Returns the
        /// canvas point where this shape's top-left belongs.
        /// </summary>
        public Point Calculate(Link link, SegmentBox from, SegmentBox to)
        {
            this.Source = link;

            Point p0 = new Point(Canvas.GetLeft(from) + from.Width / 2, Canvas.GetTop(from));
            Point p1 = new Point(Canvas.GetLeft(to) + to.Width / 2, Canvas.GetTop(to));
            Point origin = new Point(Math.Min(p0.X, p1.X) - HeadSize, Math.Min(p0.Y, p1.Y) - ArchHeight);
            // From here on, points are relative to this shape's top-left.
            p0 -= (Vector)origin;
            p1 -= (Vector)origin;

            // Both control points lie on the top edge, straight above their ends, so the curve
            // leaves and enters the boxes vertically.
            var arch = new BezierSegment(new Point(p0.X, 0), new Point(p1.X, 0), p1, true);
            curve.Data = new PathGeometry(new[] { new PathFigure(p0, new[] { arch }, false) });

            var wings = new PolyLineSegment(new[] {
                new Point(p1.X - HeadSize, p1.Y - HeadSize * 2),
                new Point(p1.X + HeadSize, p1.Y - HeadSize * 2) }, true);
            head.Data = new PathGeometry(new[] { new PathFigure(p1, new[] { wings }, true) });

            this.Width = Math.Abs(p1.X - p0.X) + HeadSize * 2;
            this.Height = Math.Max(p0.Y, p1.Y);
            return origin;
        }

        #endregion

        #region event handlers

        public event EventHandler<MouseEventArgs> BeginHilight;

        public event EventHandler<MouseEventArgs> EndHilight;

        #endregion

        #region ctor

        public LinkShape()
        {
            InitializeComponent();
            // Only the stroke and the arrowhead take the mouse, since the control has no
            // background.
            MouseEnter += LinkShape_MouseEnter;
            MouseLeave += LinkShape_MouseLeave;
        }

        private void LinkShape_MouseLeave(object sender, MouseEventArgs e)
        {
            EndHilight?.Invoke(this, e);
        }

        private void LinkShape_MouseEnter(object sender, MouseEventArgs e)
        {
            BeginHilight?.Invoke(this, e);
        }

        #endregion
    }
}
