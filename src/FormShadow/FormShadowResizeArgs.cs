/*
 * Event data that tells a shadow's resize handler which docked side is being dragged and which
 * hit-test mode applies.
 */
using EMR.Winform.Import;
using System;

namespace EMR.Winform.FormShadow
{
    class FormShadowResizeArgs : EventArgs
    {
        public FormShadowDockPositon Side { get; }

        public HitTest Mode { get; }

        internal FormShadowResizeArgs(FormShadowDockPositon side, HitTest mode)
        {
            Side = side;
            Mode = mode;
        }
    }
}
