/*
 * Checks MaterialTabSelector, which is bound through BaseTabControl to a MaterialTabControl on the
 * same form. A click on a header selects that page and raises TabHeaderClicked. A click on the
 * selected header's close mark raises TabHeaderClosing and removes the page unless the handler
 * cancels. Changing HeaderWidth changes which header a point falls in.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EMR.Winform.Controls;
using Xunit;

namespace EMR.Winform.Tests
{
    public class TabSelectorTests
    {
        [Fact]
        public void HeaderClickSwitchesAndCloseMarkClosesUnlessCancelled()
        {
            var tabControl = new MaterialTabControl { Bounds = new Rectangle(0, 50, 400, 100) };
            tabControl.TabPages.Add("A");
            tabControl.TabPages.Add("B");
            tabControl.TabPages.Add("C");
            var selector = new MaterialTabSelector { Bounds = new Rectangle(0, 0, 400, 48), BaseTabControl = tabControl, AllowClose = true };
            using (Ui.Show(selector, tabControl))
            {
                var clicked = new List<int>();
                // The handler receives the index of the clicked header.
                selector.TabHeaderClicked += index => clicked.Add(index);
                var cancel = true;
                selector.TabHeaderClosing += (index, args) => args.Cancel = cancel;

                // Headers are 80 pixels wide from the left.
                Ui.Click(selector, 100, 20);
                // x=100 lies in the second header (80 to 160), so page B is selected.
                Assert.Equal(1, tabControl.SelectedIndex);
                Assert.Equal(new[] { 1 }, clicked);

                // The selected header shows its close mark, 18 pixels from its right edge.
                selector.Refresh();
                // The close mark of header B ends at its right edge, 160, and x=151 lies inside
                // it. The handler cancels, so all three pages remain.
                Ui.Click(selector, 151, 24);
                Assert.Equal(3, tabControl.TabCount);

                cancel = false;
                // With no cancel the same click closes B, leaving A and C in their order.
                Ui.Click(selector, 151, 24);
                Assert.Equal(new[] { "A", "C" }, tabControl.TabPages.Cast<TabPage>().Select(p => p.Text));

                // A new HeaderWidth lays the headers out again: 100 now lies in the first.
                selector.HeaderWidth = 120;
                selector.Refresh();
                Ui.Click(selector, 100, 20);
                // With 120-pixel headers, x=100 falls in the first header, so page A is selected.
                Assert.Equal(0, tabControl.SelectedIndex);
            }
        }
    }
}
