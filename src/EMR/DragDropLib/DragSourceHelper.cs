using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EMR.DragDropLib
{
    /// <summary>
    /// Starts a drag whose image is drawn by the shell's drag-image helper.
    /// </summary>
    public static class DragSourceHelper
    {
        /// <summary>
        /// Drags a data object holding each pair of data, showing the bitmap with the cursor at
        /// cursorOffset inside it.
        /// </summary>
        public static DragDropEffects DoDragDrop(Control control, Bitmap dragImage, Point cursorOffset, DragDropEffects allowedEffects, KeyValuePair<string, object>[] data)
        {
            var dataObject = new DataObject();
            foreach (var pair in data)
            {
                dataObject.SetData(pair.Key, pair.Value);
            }

            var shDragImage = new ShDragImage
            {
                sizeDragImage = dragImage.Size,
                ptOffset = cursorOffset.ToWin32Point(),
                hbmpDragImage = dragImage.GetHbitmap(),
                // Magenta pixels are drawn transparent.
                crColorKey = 0xFF00FF
            };
            ((IDragSourceHelper)new DragDropHelper()).InitializeFromBitmap(ref shDragImage, dataObject);
            return control.DoDragDrop(dataObject, allowedEffects);
        }
    }
}
