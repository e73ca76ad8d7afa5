/*
 * Binds one layer's ShapeList to a small panel. The name box and the two check boxes write
 * straight through to that ShapeList as they change. Clicks on the panel, its picture and the up,
 * down and delete buttons are passed on as events, with this control as sender, for the owner to
 * act on. The owner calls UpdateIcon to refresh the thumbnail.
 */
using System;
using System.Windows.Forms;

namespace Mappingboard
{
    public partial class LayerControl : UserControl
    {
        private DrawingBoard.ShapeList _ShapeList;

        public int Index { get; set; }

        /// <summary>
        /// Raised both by a click on the panel itself and by a click on its picture.
        /// </summary>
        public event LayerSelected layerSelected;
        public event MoveUp moveUp;
        public event MoveDown moveDown;
        public event DeleteLayer deleteLayer;

        public LayerControl(DrawingBoard.ShapeList shapeList, int index)
        {
            // Assigned before the controls are filled, because filling them raises the change
            // handlers below, which write into this ShapeList.
            _ShapeList = shapeList;
            InitializeComponent();
            // A non-empty name raises uxName_TextChanged here, so Overlay is recomputed from the
            // stored name as soon as the panel is built.
            uxName.Text = _ShapeList.Name;
            uxInMargins.Checked = _ShapeList.DrawsInMargins;
            uxIsVisible.Checked = _ShapeList.Visible;
            Index = index;
        }

        public DrawingBoard.ShapeList ShapeList
        {
            get { return _ShapeList; }
        }

        private void LayerControl_MouseClick(object sender, MouseEventArgs e)
        {
            layerSelected(this, new EventArgs());
        }

        private void uxIsVisible_CheckedChanged(object sender, EventArgs e)
        {
            _ShapeList.Visible = uxIsVisible.Checked;
        }

        private void uxInMargins_CheckedChanged(object sender, EventArgs e)
        {
            _ShapeList.DrawsInMargins = uxInMargins.Checked;
        }

        private void uxName_TextChanged(object sender, EventArgs e)
        {
            _ShapeList.Name = uxName.Text;
            // The match ignores case, so "Overlay" or "OVERLAY" sets Overlay to true, while
            // "Overlays" sets it to false.
            _ShapeList.Overlay = uxName.Text.ToLowerInvariant() == "overlay";
        }

        public void UpdateIcon()
        {
            // DrawIcon must run first so that Icon holds the current rendering when it is handed
            // to the picture box.
            _ShapeList.DrawIcon();
            uxImage.Image = _ShapeList.Icon;
        }

        private void uxImage_Click(object sender, EventArgs e)
        {
            layerSelected(this, new EventArgs());
        }

        private void cmdUp_Click(object sender, EventArgs e)
        {
            moveUp(this, new EventArgs());
        }

        private void cmdDown_Click(object sender, EventArgs e)
        {
            moveDown(this, new EventArgs());
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            deleteLayer(this, new EventArgs());
        }
    }
}
