/*
 * Checks MaterialDataGridViewPager. RefreshControl takes the page count and the requested page,
 * then sets the "current/count" label and enables the First, Previous, Next and Last buttons. A
 * button click moves CurrentIndex only when a PageChanged handler is attached.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using EMR.Winform.Controls.DataGridView;
using Xunit;

namespace EMR.Winform.Tests
{
    public class PagerTests
    {
        [Fact]
        public void RefreshControlShowsThePageAndEnablesTheWaysOut()
        {
            var pager = new MaterialDataGridViewPager();
            using (Ui.Show(pager))
            {
                var buttons = new[] { "btnFirst", "btnPre", "btnNext", "btnLast" };
                // The requested index 7 is past the 5 pages, so it is clamped to 5. The label then
                // reads 5/5, and only First and Previous are enabled.
                pager.RefreshControl(5, 7, 100);
                Assert.Equal("5/5", Ui.Field<Label>(pager, "lblIndex").Text);
                Assert.Equal(5, pager.CurrentIndex);
                Assert.Equal(new[] { true, true, false, false }, System.Array.ConvertAll(buttons, b => Ui.Field<Button>(pager, b).Enabled));
                // On page 1 of 3 there is nothing before, so only Next and Last are enabled.
                pager.RefreshControl(3, 1, 60);
                Assert.Equal("1/3", Ui.Field<Label>(pager, "lblIndex").Text);
                Assert.Equal(new[] { false, false, true, true }, System.Array.ConvertAll(buttons, b => Ui.Field<Button>(pager, b).Enabled));
            }
        }

        [Fact]
        public void ButtonsMoveThePageAndRaisePageChanged()
        {
            var pager = new MaterialDataGridViewPager();
            using (Ui.Show(pager))
            {
                pager.RefreshControl(3, 1, 60);
                // Without a PageChanged handler a click changes nothing.
                Ui.Field<Button>(pager, "btnNext").PerformClick();
                Assert.Equal(1, pager.CurrentIndex);

                var pages = new List<int>();
                // The handler records the new index and calls RefreshControl again, so the next
                // click starts from the new page and the updated button states.
                pager.PageChanged += (s, e) =>
                {
                    pages.Add(pager.CurrentIndex);
                    pager.RefreshControl(pager.PageCount, pager.CurrentIndex, 60);
                };
                foreach (var button in new[] { "btnNext", "btnLast", "btnPre", "btnFirst" })
                {
                    Ui.Field<Button>(pager, button).PerformClick();
                }
                // Starting from page 1: Next gives 2, Last gives 3, Previous gives 2, and First
                // gives 1.
                Assert.Equal(new[] { 2, 3, 2, 1 }, pages);
            }
        }
    }
}
