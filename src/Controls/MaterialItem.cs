using System.Drawing;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// One entry of a list, combo box or navigation bar.
    /// </summary>
    public class MaterialItem
    {
        public string Text { get; set; }

        public string Name { get; set; }

        public object Value { get; set; }

        public bool Enable { get; set; } = true;

        public Image Image { get; set; }

        /// <summary>
        /// A separator is drawn as a 1 pixel line instead of a row.
        /// </summary>
        public bool IsSperator { get; set; }

        /// <summary>
        /// The check state drawn by lists that show check boxes.
        /// </summary>
        public bool Selected { get; set; }

        /// <summary>
        /// Set while painting when the text did not fit its row; read for the tooltip.
        /// </summary>
        public bool IsTextOverFlow { get; set; }
    }
}
