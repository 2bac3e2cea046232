/*
 * Applies one fixed look to a WinForms grid: Init copies the fonts, theme colours, header settings
 * and row settings onto the given DataGridView, using the height constants defined here.
 */
using System.Windows.Forms;
using EMR.Winform.Font;
using EMR.Winform.Theme;

namespace EMR.Winform.Controls.DataGridView
{
    public static class DataGridViewDefaultStyle
    {
        public const int RowHeight = 30;

        /// <summary>
        /// Resolved on every access, so Init uses whichever theme is current when it runs; the
        /// colours are copied into the grid, so a later theme change does not restyle a grid that
        /// was already initialised.
        /// </summary>
        public static MaterialTheme Theme => ThemeManager.Instance.Theme;

        /// <summary>
        /// Default height for group header rows; DefaultGridGroup's constructor starts every group
        /// at this value.
        /// </summary>
        public const int GroupRowHeight = 30;
        #region 全局

        public static void Init(System.Windows.Forms.DataGridView dgv)
        {
            dgv.Font = FontProvider.MsYahei09;
            dgv.BackgroundColor = Theme.BaseLine.Surface;
            dgv.AllowUserToAddRows = false;
            dgv.AutoGenerateColumns = false;
            // Must be off for the header colours set below to take effect; with visual styles on,
            // WinForms draws headers in the system theme.
            dgv.EnableHeadersVisualStyles = false;
            dgv.BorderStyle = BorderStyle.None;
            dgv.GridColor = Theme.BaseLine.Seperator;
            dgv.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            #region 列头部

            dgv.ColumnHeadersHeight = 30;
            dgv.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            dgv.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dgv.ColumnHeadersDefaultCellStyle.Font = FontProvider.MsYahei09;
            dgv.ColumnHeadersDefaultCellStyle.ForeColor = Theme.TextColor.PrimaryText;
            dgv.ColumnHeadersDefaultCellStyle.BackColor = Theme.BaseLine.TableHeader;
            dgv.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;

            #endregion

            #region 行头部
            dgv.RowHeadersVisible = false;
            #endregion

            #region 行

            dgv.RowTemplate.Resizable = DataGridViewTriState.False;
            dgv.RowTemplate.Height = RowHeight;
            dgv.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;

            dgv.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgv.DefaultCellStyle.Font = FontProvider.MsYahei09;
            dgv.DefaultCellStyle.ForeColor = Theme.TextColor.PrimaryText;
            dgv.DefaultCellStyle.BackColor = Theme.BaseLine.Surface;
            // Selected rows use the theme's hover colour, while their text keeps the normal
            // colour.
            dgv.DefaultCellStyle.SelectionBackColor = Theme.BaseLine.Hover;
            dgv.DefaultCellStyle.SelectionForeColor = Theme.TextColor.PrimaryText;
            #endregion
        }
        #endregion

    }
}
