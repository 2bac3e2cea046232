/*
 * Two drop-down styles; Split comes first, so it is the default value.
 */
using System.Windows.Forms.VisualStyles;

namespace EMR.Winform.Controls
{
    public enum DropDownStyle
    {
        Split, //左右两个按钮风格MaterialSplitButton
        Dropdown//下拉箭头按钮风格MaterialComboBox
    }
}
