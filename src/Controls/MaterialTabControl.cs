using System.Drawing;
using System.Windows.Forms;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The tab control whose pages a MaterialTabSelector lists. The selector draws the headers, so
    /// this control's own header strip is shrunk out of sight.
    /// </summary>
    public class MaterialTabControl : TabControl
    {
        public MaterialTabControl()
        {
            Appearance = TabAppearance.FlatButtons;
            SizeMode = TabSizeMode.Fixed;
            ItemSize = new Size(0, 1);
        }
    }
}
