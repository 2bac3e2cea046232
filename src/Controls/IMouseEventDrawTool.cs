using System;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// Handles the mouse for MaterialSchedulerControl while one kind of target is pressed.
    /// </summary>
    internal interface IMouseEventDrawTool
    {
        MaterialSchedulerControl MaterialSchedulerControl { get; set; }

        event EventHandler Complete;

        void Reset();

        void MouseDown(MouseEventArgs e);

        void MouseMove(MouseEventArgs e);

        void MouseUp(MouseEventArgs e);
    }
}
