/*
 * Builds a centred paging bar for a grid. Four buttons move a shared CurrentIndex and raise
 * PageChanged, and a label shows the index over the page count. The owner feeds page state in
 * through RefreshControl, which caps the index and enables or disables the buttons. Clicks only
 * change CurrentIndex and notify; the label and buttons stay as they are until RefreshControl is
 * called again. Hover colours and button texts follow the shared theme and are reapplied by
 * ThemeChanged.
 */
using EMR.Winform.Theme;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EMR.Winform.Controls.DataGridView
{
    public class MaterialDataGridViewPager : UserControl,IMaterialControl
    {
        private TableLayoutPanel tlp;
        private Button btnPre;
        private Button btnFirst;
        private Label lblIndex;
        private Button btnNext;
        private Button btnLast;

        private IContainer components = null;

        [Browsable(false)]
        public MaterialTheme Theme
        {
            get => ThemeManager.Instance.Theme;
        }

        [Browsable(false)]
        public MouseState MouseState { get; set; }

        public void ThemeChanged()
        {
            this.btnFirst.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
            this.btnPre.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
            this.btnNext.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
            this.btnLast.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
            // Translations loaded since the buttons were made show after a theme refresh.
            this.btnFirst.Text = LocalizationManager.GetText("首页");
            this.btnPre.Text = LocalizationManager.GetText("上页");
            this.btnNext.Text = LocalizationManager.GetText("下页");
            this.btnLast.Text = LocalizationManager.GetText("尾页");
        }

        public Color BgColor 
        {
            get => this.tlp.BackColor; 
            set => this.tlp.BackColor = value;
        }
        
        public event EventHandler PageChanged;

        [Browsable(false)]
        public int CurrentIndex { get; set; } = 1;

        /// <summary>
        /// Stored only; nothing in this control reads it.
        /// </summary>
        public int PageSize { get; set; } = 20;

        [Browsable(false)]
        public int PageCount { get; set; } = 1;

        public MaterialDataGridViewPager()
        {
            InitializeComponent();

            // Replaces the fixed gray hover colour set by InitializeComponent with the theme's
            // hover colour.
            this.btnFirst.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
            this.btnPre.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
            this.btnNext.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
            this.btnLast.FlatAppearance.MouseOverBackColor = Theme.BaseLine.Hover;
        }

        /// <summary>
        /// Caps the index only from above. For example, RefreshControl(5, 7, n) stores 5, shows
        /// "5/5", enables First and Previous, and disables Next and Last. totalCount is not read.
        /// </summary>
        public void RefreshControl(int pageCount, int currentIndex,int totalCount)
        {
            if (currentIndex > pageCount) currentIndex = pageCount;

            this.PageCount = pageCount;
            this.CurrentIndex = currentIndex;
            this.lblIndex.Text = currentIndex + "/" + pageCount;

            this.btnFirst.Enabled = currentIndex > 1;
            this.btnPre.Enabled = currentIndex > 1;

            this.btnNext.Enabled = currentIndex < pageCount;
            this.btnLast.Enabled = currentIndex < pageCount;
        }

        private void btnFirst_Click(object sender, EventArgs e)
        {
            // With no subscriber the click changes nothing, not even CurrentIndex.
            if (this.PageChanged == null) return;
            this.CurrentIndex = 1;
            this.PageChanged(sender, e);
        }

        private void btnPre_Click(object sender, EventArgs e)
        {
            if (this.PageChanged == null) return;
            this.CurrentIndex -= 1;
            // Keeps the index at least 1, so Previous on page 1 stays on page 1.
            if (this.CurrentIndex <= 0) this.CurrentIndex = 1;
            this.PageChanged(sender, e);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            if (this.PageChanged == null) return;
            // There is no upper cap here. Next is disabled by RefreshControl once CurrentIndex
            // reaches PageCount.
            this.CurrentIndex += 1;
            this.PageChanged(sender, e);
        }

        private void btnLast_Click(object sender, EventArgs e)
        {
            if (this.PageChanged == null) return;
            this.CurrentIndex = this.PageCount;
            this.PageChanged(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The two 50% columns share the leftover width around a fixed 250-pixel middle. This keeps
        /// First, Previous, the label, Next and Last centred in columns 2 to 6.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlp = new TableLayoutPanel();
            this.btnPre = new Button();
            this.lblIndex = new Label();
            this.btnNext = new Button();
            this.btnLast = new Button();
            this.btnFirst = new Button();
            this.tlp.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlp
            // 
            this.tlp.ColumnCount = 9;
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this.tlp.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this.tlp.Controls.Add(this.btnPre, 3, 0);
            this.tlp.Controls.Add(this.lblIndex, 4, 0);
            this.tlp.Controls.Add(this.btnNext, 5, 0);
            this.tlp.Controls.Add(this.btnLast, 6, 0);
            this.tlp.Controls.Add(this.btnFirst, 2, 0);
            this.tlp.Dock = DockStyle.Fill;
            this.tlp.Location = new Point(0, 0);
            this.tlp.Name = "tlp";
            this.tlp.RowCount = 1;
            this.tlp.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tlp.Size = new Size(553, 27);
            this.tlp.TabIndex = 0;
            // 
            // btnPre
            // 
            this.btnPre.Anchor = AnchorStyles.None;
            this.btnPre.Cursor = Cursors.Hand;
            this.btnPre.FlatAppearance.BorderSize = 0;
            this.btnPre.FlatAppearance.MouseOverBackColor = Color.FromArgb(200, 200, 200);
            this.btnPre.FlatStyle = FlatStyle.Flat;
            this.btnPre.Font = new System.Drawing.Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnPre.ForeColor = Color.FromArgb(102, 102, 102);
            this.btnPre.Location = new Point(201, 1);
            this.btnPre.Margin = new Padding(0);
            this.btnPre.Name = "btnPre";
            this.btnPre.Size = new Size(40, 24);
            this.btnPre.TabIndex = 0;
            this.btnPre.Text = LocalizationManager.GetText("上页");
            this.btnPre.UseVisualStyleBackColor = true;
            this.btnPre.Click += new EventHandler(this.btnPre_Click);
            // 
            // lblIndex
            // 
            this.lblIndex.Anchor = AnchorStyles.None;
            this.lblIndex.AutoSize = true;
            this.lblIndex.Font = new System.Drawing.Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.lblIndex.ForeColor = Color.FromArgb(102, 102, 102);
            this.lblIndex.Location = new Point(262, 5);
            this.lblIndex.Name = "lblIndex";
            this.lblIndex.Size = new Size(27, 17);
            this.lblIndex.TabIndex = 1;
            this.lblIndex.Text = "1/1";
            // 
            // btnNext
            // 
            this.btnNext.Anchor = AnchorStyles.None;
            this.btnNext.Cursor = Cursors.Hand;
            this.btnNext.FlatAppearance.BorderSize = 0;
            this.btnNext.FlatAppearance.MouseOverBackColor = Color.FromArgb(200, 200, 200);
            this.btnNext.FlatStyle = FlatStyle.Flat;
            this.btnNext.Font = new System.Drawing.Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnNext.ForeColor = Color.FromArgb(102, 102, 102);
            this.btnNext.Location = new Point(311, 1);
            this.btnNext.Margin = new Padding(0);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(40, 24);
            this.btnNext.TabIndex = 0;
            this.btnNext.Text = LocalizationManager.GetText("下页");
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // btnLast
            // 
            this.btnLast.Anchor = AnchorStyles.None;
            this.btnLast.Cursor = Cursors.Hand;
            this.btnLast.FlatAppearance.BorderSize = 0;
            this.btnLast.FlatAppearance.MouseOverBackColor = Color.FromArgb(200, 200, 200);
            this.btnLast.FlatStyle = FlatStyle.Flat;
            this.btnLast.Font = new System.Drawing.Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnLast.ForeColor = Color.FromArgb(102, 102, 102);
            this.btnLast.Location = new Point(351, 1);
            this.btnLast.Margin = new Padding(0);
            this.btnLast.Name = "btnLast";
            this.btnLast.Size = new Size(40, 24);
            this.btnLast.TabIndex = 0;
            this.btnLast.Text = LocalizationManager.GetText("尾页");
            this.btnLast.UseVisualStyleBackColor = true;
            this.btnLast.Click += new EventHandler(this.btnLast_Click);
            // 
            // btnFirst
            // 
            this.btnFirst.Anchor = AnchorStyles.Right;
            this.btnFirst.Cursor = Cursors.Hand;
            this.btnFirst.FlatAppearance.BorderSize = 0;
            this.btnFirst.FlatAppearance.MouseOverBackColor = Color.FromArgb(200, 200, 200);
            this.btnFirst.FlatStyle = FlatStyle.Flat;
            this.btnFirst.Font = new System.Drawing.Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.btnFirst.ForeColor = Color.FromArgb(102, 102, 102);
            this.btnFirst.Location = new Point(161, 1);
            this.btnFirst.Margin = new Padding(0);
            this.btnFirst.Name = "btnFirst";
            this.btnFirst.Size = new Size(40, 24);
            this.btnFirst.TabIndex = 0;
            this.btnFirst.Text = LocalizationManager.GetText("首页");
            this.btnFirst.UseVisualStyleBackColor = true;
            this.btnFirst.Click += new EventHandler(this.btnFirst_Click);
            // 
            // MaterialDataGridViewPager
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.tlp);
            this.Margin = new Padding(0);
            this.Name = "MaterialDataGridViewPager";
            this.Size = new Size(553, 27);
            this.tlp.ResumeLayout(false);
            this.tlp.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
