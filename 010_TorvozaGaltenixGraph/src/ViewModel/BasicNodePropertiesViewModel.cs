/*
 * Edits the text layout of one ShapeNode in a properties panel. OnCurrentObjectChanged caches the
 * current object as a ShapeNode and loads its vertical alignment into a string property. The
 * SetTextAlignment command takes a string parameter, parses it into a TextAlignment and applies it
 * to the node. It then raises change notifications for the four button-checked properties. The
 * vertical alignment list holds AlignmentY names, and the setter parses the chosen name back into
 * the enum.
 */
using System.Windows;
using System.Windows.Media;
using MindFusion.Diagramming.Wpf;
using Torvoza.Galtenix.Classes;
using Torvoza.MVVM;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    internal class BasicNodePropertiesViewModel : PropertiesViewModel
    {
        #region fields
        private ShapeNode _shapeNode;
        private string _selectedTextVerticalAlignment;
        #endregion

        public BasicNodePropertiesViewModel(Project p, bool ReadOnly) : base(p, ReadOnly)
        {
            // Entry i holds i + 8, so the list runs 8, 9, … 40: 33 sizes in all.
            FontSizes = new double[33];
            for (int i = 0; i < FontSizes.Length; i++)
            {
                FontSizes[i] = i + 8;
            }

            this.SetTextAlignment = new DelegateCommand(TextAlignmentChanged);

            // The names come from the enum's ToString, so Enum.Parse in the
            // SelectedTextVerticalAlignment setter can always turn a chosen entry back into its
            // value.
            this.TextVerticalAlignments = new[]
            {
                AlignmentY.Bottom.ToString(), AlignmentY.Center.ToString(), AlignmentY.Top.ToString()
            };
        }

        #region properties
        public bool CenterButtonChecked
        {
            // These getters read the cached _shapeNode, so they depend on OnCurrentObjectChanged
            // having set it.
            get { return this._shapeNode.TextAlignment == TextAlignment.Center; }
        }

        public double[] FontSizes { get; private set; }

        public bool JustifyButtonChecked
        {
            get { return this._shapeNode.TextAlignment == TextAlignment.Justify; }
        }

        public bool LeftButtonChecked
        {
            get { return this._shapeNode.TextAlignment == TextAlignment.Left; }
        }

        public bool RightButtonChecked
        {
            get { return this._shapeNode.TextAlignment == TextAlignment.Right; }
        }

        public string SelectedTextVerticalAlignment
        {
            get { return this._selectedTextVerticalAlignment; }
            set
            {
                this._selectedTextVerticalAlignment = value;
                // A null selection is stored but not applied, so the node keeps its current
                // vertical alignment.
                if (this._selectedTextVerticalAlignment != null)
                {
                    var verticalAlignment =
                        (AlignmentY) System.Enum.Parse(typeof (AlignmentY), this._selectedTextVerticalAlignment);

                    this._shapeNode.TextVerticalAlignment = verticalAlignment;
                }
            }
        }

        public DelegateCommand SetTextAlignment { get; private set; }

        public string[] TextVerticalAlignments { get; private set; }
        #endregion

        protected override void OnCurrentObjectChanged()
        {
            // The cast throws if the current object is not a ShapeNode.
            this._shapeNode = (ShapeNode)CurrentObject;

            // This writes the backing field, not the property, so loading a node does not write
            // its own value back to it. The change notification is raised by hand instead.
            this._selectedTextVerticalAlignment = this._shapeNode.TextVerticalAlignment.ToString();

            this.OnPropertyChanged("SelectedTextVerticalAlignment");
        }

        private void TextAlignmentChanged(object param)
        {
            // The parameter must be an exact TextAlignment name such as "Center"; any other string
            // makes Enum.Parse throw.
            var alignment = (TextAlignment)System.Enum.Parse(typeof(TextAlignment), (string)param);
            ((ShapeNode)CurrentObject).TextAlignment = alignment;

            // All four flags are refreshed because one change unchecks the old button and checks
            // the new one.
            this.OnPropertyChanged("LeftButtonChecked");
            this.OnPropertyChanged("CenterButtonChecked");
            this.OnPropertyChanged("RightButtonChecked");
            this.OnPropertyChanged("JustifyButtonChecked");
        }
    }
}
