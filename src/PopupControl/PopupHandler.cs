using System;
using System.Drawing;
using System.Windows.Forms;

namespace EMR.Winform.PopupControl
{
    /// <summary>
    /// Shows a control in a drop-down below its owner.
    /// </summary>
    public class PopupHandler
    {
        private readonly Control _owner;
        private readonly ToolStripDropDown _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
        private ToolStripControlHost _host;

        public PopupHandler(Control owner)
        {
            _owner = owner;
            // The owner's arrow and border follow DroppedDown, so it repaints when the popup closes.
            _dropDown.Closed += (s, e) => _owner.Invalidate();
        }

        /// <summary>
        /// Raised when the popup opens.
        /// </summary>
        public event EventHandler Popup;

        /// <summary>
        /// The control shown in the popup.
        /// </summary>
        public Control DropDownControl
        {
            get => _host?.Control;
            set
            {
                _dropDown.Items.Clear();
                _host = new ToolStripControlHost(value) { Margin = Padding.Empty, Padding = Padding.Empty };
                _dropDown.Items.Add(_host);
            }
        }

        /// <summary>
        /// Makes the popup as wide as the owner.
        /// </summary>
        public bool FixDropDownControlWidth { get; set; }

        public bool DroppedDown => _dropDown.Visible;

        public void ShowDropDown()
        {
            if (_host == null) return;
            if (FixDropDownControlWidth) _host.Control.Width = _owner.Width;
            _host.Size = _host.Control.Size;
            _dropDown.Show(_owner, new Point(0, _owner.Height));
            // A control that keeps its place by Anchor would drift when the popup is resized.
            _host.Control.Location = Point.Empty;
            Popup?.Invoke(this, EventArgs.Empty);
        }

        public void HideDropDown()
        {
            _dropDown.Close();
        }

        public void Switch()
        {
            if (DroppedDown) HideDropDown();
            else ShowDropDown();
        }
    }
}
