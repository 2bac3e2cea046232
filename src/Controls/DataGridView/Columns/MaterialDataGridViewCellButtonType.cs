/*
 * Four grid cell button kinds; Add is zero and so the default.
 */
namespace EMR.Winform.Controls.DataGridView.Columns
{
    public enum MaterialDataGridViewCellButtonType
    {
        Add,
        Edit,
        Delete,
        Detail,
    }
}
