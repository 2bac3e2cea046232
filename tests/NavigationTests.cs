/*
 * Drives MaterialButtonNavigation with clicks at pixel positions to check item selection,
 * scrolling with the overflow arrows, far docking of fixed-width items, and which clicks hit an
 * item. Items are added before the control is shown and, in the second test, while it is shown.
 * SelectedIndexChanged is counted to check that only real changes are reported.
 */
using EMR.Winform.Controls;
using Xunit;

namespace EMR.Winform.Tests
{
    public class NavigationTests
    {
        [Fact]
        public void ClicksSelectItemsAndOverflowArrowsScrollTheWindow()
        {
            var navigation = new MaterialButtonNavigation { Width = 250, Height = 30, ItemDockStyle = ItemDockStyle.Near };
            for (var i = 0; i < 6; i++)
            {
                navigation.Items.Add(new MaterialItem { Text = "Item " + i, Name = "item" + i });
            }
            using (Ui.Show(navigation))
            {
                var changes = 0;
                navigation.SelectedIndexChanged += (s, e) => changes++;

                // 250 pixels hold three items of 83 pixels.
                Ui.Click(navigation, 100, 15);
                // x=100 falls in the second 83-pixel slot (83 to 166), so index 1 is selected.
                Assert.Equal(1, navigation.SelectedIndex);
                Ui.Click(navigation, 100, 15);
                // Clicking the item that is already selected raises no SelectedIndexChanged, so
                // the count stays at one.
                Assert.Equal(1, changes);

                // The right arrow scrolls until the last item is shown; then it is gone and a
                // click there picks the last item.
                for (var i = 0; i < 3; i++)
                {
                    // Each click at x=240 moves the window one item to the right, from items 0 to
                    // 2 to items 3 to 5.
                    Ui.Click(navigation, 240, 15);
                }
                // The right arrow is gone, so this click at x=240 lands on the third shown item,
                // Item 5.
                Ui.Click(navigation, 240, 15);
                Assert.Equal("Item 5", navigation.SelectedItem.Text);
                // x=100 is the second shown slot, and the window now starts at Item 3, so this
                // selects Item 4.
                Ui.Click(navigation, 100, 15);
                Assert.Equal("Item 4", navigation.SelectedItem.Text);

                // x=10 is on the left arrow, which moves the window back one item to items 2 to 4,
                // so the next click at x=100 selects index 3.
                Ui.Click(navigation, 10, 15);
                Ui.Click(navigation, 100, 15);
                Assert.Equal(3, navigation.SelectedIndex);

                navigation.SelectItem("item0");
                Assert.Equal(0, navigation.SelectedIndex);
                // Clearing the items resets SelectedIndex to -1, and this counts as a change.
                navigation.Items.Clear();
                Assert.Equal(-1, navigation.SelectedIndex);
                // The selections of 1, 5, 4, 3 and 0 and the clear make six changes. The arrow
                // clicks and the repeated click add none.
                Assert.Equal(6, changes);
            }
        }

        [Fact]
        public void FixedWidthItemsDockFarAndOnlyDrawnItemsTakeClicks()
        {
            var navigation = new MaterialButtonNavigation { Width = 500, Height = 30, AutoAdjustItem = false, ItemFixedWidth = 100, ItemDockStyle = ItemDockStyle.Far };
            for (var i = 0; i < 2; i++)
            {
                navigation.Items.Add(new MaterialItem { Text = "Item " + i, Name = "item" + i });
            }
            using (Ui.Show(navigation))
            {
                // Two items of 100 pixels stand at the right edge, from 300.
                Ui.Click(navigation, 50, 15);
                // x=50 lies left of the far-docked items, so nothing is selected and the index
                // stays at -1.
                Assert.Equal(-1, navigation.SelectedIndex);
                // x=350 lies in the first item, which spans 300 to 400.
                Ui.Click(navigation, 350, 15);
                Assert.Equal(0, navigation.SelectedIndex);

                // 250 pixels show two of six items; the gap after them selects nothing.
                navigation.ItemDockStyle = ItemDockStyle.Near;
                for (var i = 2; i < 6; i++)
                {
                    navigation.Items.Add(new MaterialItem { Text = "Item " + i, Name = "item" + i });
                }
                navigation.Width = 250;
                // With near docking and 100-pixel items, the two shown items span 0 to 200. x=215
                // is past them, so the selection stays on item 0.
                Ui.Click(navigation, 215, 15);
                Assert.Equal(0, navigation.SelectedIndex);
            }
        }
    }
}
