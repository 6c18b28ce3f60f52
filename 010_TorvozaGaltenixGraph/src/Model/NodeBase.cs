/*
 * Base for diagram nodes whose drawn size stands for an area: width times height divided by the
 * diagram's Scale gives the area, and a square of a given area has a side of sqrt(area × Scale).
 * Resizing normally writes the new area into the node's object through SetObjectArea; under a lock
 * mode it keeps one side and recomputes the other. A Scale change on the diagram resizes the node
 * back to its object's area. The _inResize flag keeps these paths from feeding each other, and
 * each added node builds an eight-point anchor pattern, optionally pulling the corner points in to
 * rounded corners.
 */
using MindFusion.Diagramming.Wpf;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.ComponentModel;
using Torvoza.Galtenix.Graph.ViewModel;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Graph.Model
{
    /// <summary>
    /// Base class for a node in a <see cref="Diagram"/>.
    /// </summary>
    public abstract class NodeBase : TemplatedNode, INotifyPropertyChanged
    {
        // Radius of arc segments on the corners of the nodes.
        const double RadiusX = 20;
        const double RadiusY = 20;
        /// <summary>
        /// None lets resizing change the stored area; LockY keeps the width and LockX keeps the
        /// height, and the other side is recomputed so that the object's area holds.
        /// </summary>
        public enum LockNode { None, LockX, LockY };

        #region AnchorPoints
        /// <summary>
        /// Corner points belong to each node because their positions depend on its bounds; every
        /// SetupAnchorPattern call creates them anew.
        /// </summary>
        private AnchorPoint _apTopLeft;
        private AnchorPoint _apTopRight;
        private AnchorPoint _apBottomLeft;
        private AnchorPoint _apBottomRight;

        /// <summary>
        /// Center points are shared by all nodes and created once, on the first CreateAnchorPattern
        /// call, since their percentages never change.
        /// </summary>
        private static AnchorPoint _apCenterTop;
        private static AnchorPoint _apCenterBottom;
        private static AnchorPoint _apCenterLeft;
        private static AnchorPoint _apCenterRight;
        #endregion

        internal Diagram _diagram;
        private readonly bool _adjustAnchorPattern;
        /// <summary>
        /// True while OnSizeChanged runs; nested size changes and Scale notifications are ignored
        /// while it is set, so they do not loop back.
        /// </summary>
        protected bool _inResize;
        /// <summary>
        /// Handles the scale change. A function is needed because the handler must be unsubscribed.
        /// </summary>
        private PropertyChangedEventHandler DiagramChangedEventHandler;

        protected NodeBase(NodeBase prototype)
            : base(prototype)
        {
            // A copy shares the prototype's diagram and subscribes its own handler;
            // _adjustAnchorPattern is not copied and stays false, and LockMode keeps its default
            // None.
            _diagram = prototype._diagram;
            DiagramChangedEventHandler = new PropertyChangedEventHandler(DiagramPropertyChanged);
            if (_diagram != null)
            {
                _diagram.PropertyChanged += DiagramChangedEventHandler;
            }
        }

        protected NodeBase(Diagram diagram, bool adjustAnchorPattern)
        {
            _diagram = diagram;
            _adjustAnchorPattern = adjustAnchorPattern;
            LockMode = LockNode.None;
            DiagramChangedEventHandler = new PropertyChangedEventHandler(DiagramPropertyChanged);
            if (_diagram != null)
            {
                _diagram.PropertyChanged += DiagramChangedEventHandler;
            }
        }

        /// <summary>
        /// Area of souare meters.
        /// </summary>
        public decimal Area
        {
            get
            {
                // Example: 200 by 150 pixels at Scale 100 gives 30000 / 100 = 300, then rounded to
                // a whole number; _diagram must be set.
                decimal value = (decimal)(base.Size.Width * base.Size.Height) / _diagram.Scale;
                return Math.Round((decimal)value, 0);
            }
        }

        /// <summary>
        /// The area depending on the scale. If the node has no corresponding config object the default area is returned.
        /// </summary>
        protected abstract decimal DefaultArea { get; }

        public Diagram Diagram
        {
            set
            {
                _diagram = value;
                _diagram.PropertyChanged += DiagramChangedEventHandler;
            }
        }

        /// <summary>
        /// The area of the current config object.
        /// </summary>
        protected abstract decimal ObjectArea { get; }

        public LockNode LockMode { get; set; }

        /// <summary>
        /// The size of the node (in screen pixels) which corersponds to the associated objects area in square meters.
        /// </summary>
        public Size SizeArea
        {
            get
            {
                decimal area = ObjectArea;
                // A zero object area means no value, so the subclass's DefaultArea is used
                // instead.
                if (area == 0) // fallback
                    area = this.DefaultArea;

                // The node is square: area 300 at Scale 100 gives sqrt(30000) ≈ 173.2 pixels per
                // side.
                double l = (double)Math.Sqrt((double)(area * _diagram.Scale));
                return new Size(l, l);
            }
        }

        protected abstract void SetObjectArea(decimal newArea);

        public event PropertyChangedEventHandler PropertyChanged;

        public void ZLevelBottom(object param)
        {
            base.ZBottom();
        }

        public void ZLevelDecrease(object param)
        {
            base.ZLevelDown();
        }

        public void ZLevelIncrease(object param)
        {
            base.ZLevelUp();
        }

        public void ZLevelTop(object param)
        {
            base.ZTop();
        }

        public virtual void CreateContextMenuItems(ObservableCollection<Object> menuItems)
        {
        }

        protected void NotifyNodeObjectSet()
        {
            decimal area = ObjectArea;
            // With no object area the node becomes a square of DefaultArea; otherwise it is
            // resized only when its rounded Area no longer matches the object's area.
            if (area == 0)
            {
                double l = (double)Math.Sqrt((double)(DefaultArea * _diagram.Scale));
                this.Resize(l, l);
            }
            // If a node has changed, reset its area when scale changes
            else if (Area != area)
            {
                Size size = this.SizeArea;
                this.Resize(size.Width, size.Height);
            }
        }

        protected override void OnAdd()
        {
            base.OnAdd();
            SetupAnchorPattern();
        }

        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();

            // The Resize calls below raise OnSizeChanged again; this return ends that nested call.
            if (_inResize) return;

            _inResize = true;
            if (LockMode != LockNode.None)
            {
                if (LockMode == LockNode.LockY)
                {
                    // Keeps the width and picks the height that preserves ObjectArea: area 300,
                    // Scale 100 and width 200 give a height of 30000 / 200 = 150.
                    Resize(base.Bounds.Width, (double)this.ObjectArea * _diagram.Scale / base.Bounds.Width);
                }
                else
                {
                    Resize((double)this.ObjectArea * _diagram.Scale / base.Bounds.Height, base.Bounds.Height);
                }
            }
            else if (_diagram != null)
            {
                // Without a lock, the resized node defines the new area and writes it to its
                // object.
                SetObjectArea(Area);
            }

            // _apTopLeft stays null until OnAdd has built the pattern, so nodes that have not been
            // added skip this step.
            if (_apTopLeft != null)
            {
                // reset AnchorPattern after size changes (for setting custom AnchorPoints)
                SetupAnchorPattern();
            }
            _inResize = false;
        }

        protected void SetBrushColor(string colorString)
        {
            //This distinction matters
            // Without it the diagram in Diagrams is marked as changed
            if (base.Brush is SolidColorBrush)
            {
                // The string is parsed by the WPF ColorConverter, and a new brush is assigned only
                // when the parsed color differs from the current one.
                if (((SolidColorBrush)base.Brush).Color != (Color)ColorConverter.ConvertFromString(colorString))
                {
                    base.Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorString));
                }
            }
            else
            {
                base.Brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(colorString));
            }
        }

        private void DiagramPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Scale changes that arrive during a resize are ignored; otherwise the node is resized
            // to its object's area at the new scale.
            if (e.PropertyName == "Scale" && !_inResize)
            {
                NotifyNodeObjectSet();
            }
        }

        protected void SetupAnchorPattern()
        {
            // CreateAnchorPattern fills the corner fields, so AdjustAnchorPattern must run after
            // it; it moves those same point objects, which the new pattern already holds.
            AnchorPattern ap = CreateAnchorPattern();
            if (_adjustAnchorPattern)
            {
                AdjustAnchorPattern();
            }
            AnchorPattern = ap;
        }

        private void AdjustAnchorPattern()
        {
            // Puts each corner point on the 45-degree point of the rounded corner, in percent of
            // the bounds: with both radii 20, 20 − sqrt(200) ≈ 5.86 pixels, which is about 2.93
            // percent of a 200-pixel width.
            double apx = 100 * (RadiusX - Math.Sqrt(RadiusX * RadiusY / 2)) / base.Bounds.Width;
            double apy = 100 * (RadiusY - Math.Sqrt(RadiusX * RadiusY / 2)) / base.Bounds.Height;

            _apTopLeft.X = apx;
            _apTopLeft.Y = apy;

            _apTopRight.X = 100 - apx;
            _apTopRight.Y = apy;

            _apBottomLeft.X = apx;
            _apBottomLeft.Y = 100 - apy;

            _apBottomRight.X = 100 - apx;
            _apBottomRight.Y = 100 - apy;
        }

        private AnchorPattern CreateAnchorPattern()
        {
            _apTopLeft = new AnchorPoint(0, 0, true, true);
            _apTopRight = new AnchorPoint(100, 0, true, true);
            _apBottomLeft = new AnchorPoint(0, 100, true, true);
            _apBottomRight = new AnchorPoint(100, 100, true, true);

            if (_apCenterTop == null)
            {
                _apCenterTop = new AnchorPoint(50, 0, true, true);
                _apCenterBottom = new AnchorPoint(50, 100, true, true);
                _apCenterLeft = new AnchorPoint(0, 50, true, true);
                _apCenterRight = new AnchorPoint(100, 50, true, true);
            }

            // Point order is the four corners, then center top, right, bottom and left.
            return new AnchorPattern(new AnchorPoint[8]
            {
                    _apTopLeft,
                    _apTopRight,
                    _apBottomLeft,
                    _apBottomRight,
                    _apCenterTop,
                    _apCenterRight,
                    _apCenterBottom,
                    _apCenterLeft
            });
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a subscriber removed after the null check cannot
            // lead to a call on null.
            var handler = PropertyChanged;
            if (handler != null)
            {
                // Create the event data object
                PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
                handler(this, args);
            }
        }

        /// <summary>
        /// Calls to this method are dropped unless DEBUG is defined; it throws when the name does
        /// not match a public property of the runtime type.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real, public, instance property on this object.
            if (GetType().GetProperty(propertyName) == null)
            {
                throw new ArgumentException("Property not found", propertyName);
            }
        }
    }
}
