/*
 * Drives MaterialComboBox, MaterialItemListControl and MaterialDropDownList through the Ui
 * helpers. Each test builds a fresh control, shows it, feeds it mouse and key input, and reads
 * private fields such as _popupHandler and _scrollbar by reflection. Item rows are 25 pixels high
 * throughout, so the assertions turn a click's y into a row number by dividing by 25.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using EMR.Winform.Controls;
using EMR.Winform.PopupControl;
using Xunit;

namespace EMR.Winform.Tests
{
    public class ComboBoxTests
    {
        /// <summary>
        /// Text and Name are both set to the given string, so assertions can check either.
        /// </summary>
        private static MaterialItem Item(string text) => new MaterialItem { Text = text, Name = text };

        [Fact]
        public void PickingAnItemInThePopupSelectsItAndClosesThePopup()
        {
            var comboBox = new MaterialComboBox { Width = 200, Height = 25 };
            comboBox.Items.Add(Item("A"));
            comboBox.Items.Add(Item("B"));
            comboBox.Items.Add(Item("C"));
            using (Ui.Show(comboBox))
            {
                var changes = 0;
                comboBox.SelectedIndexChanged += (s, e) => changes++;
                var popup = Ui.Field<PopupHandler>(comboBox, "_popupHandler");

                // x 190 falls in the last 20 pixels of the 200-wide box, where the down arrow
                // sits, so the press opens the popup.
                Ui.Down(comboBox, 190, 10);
                Assert.True(popup.DroppedDown);
                var list = (MaterialDropDownList)popup.DropDownControl;
                // The list is stretched to the box's 200-pixel width, is 3 rows × 25 = 75 high,
                // and sits at 0, 0 inside the drop-down.
                Assert.Equal(new Rectangle(0, 0, comboBox.Width, 75), list.Bounds);

                // y 37 over 25-pixel rows is row 1, item B. That one pick raises
                // SelectedIndexChanged once, updates Text and closes the popup.
                Ui.Click(list, 10, 25 + 12);
                Assert.Equal(1, comboBox.SelectedIndex);
                Assert.Equal("B", comboBox.SelectedItem.Text);
                Assert.Equal("B", comboBox.Text);
                Assert.Equal(1, changes);
                Assert.False(popup.DroppedDown);
            }
        }

        [Fact]
        public void ImageButtonClickReportsItsNumberInsteadOfOpening()
        {
            var comboBox = new MaterialComboBox { Width = 200, Height = 25 };
            comboBox.Buttons.Add(new Bitmap(16, 16));
            comboBox.Buttons.Add(new Bitmap(16, 16));
            using (Ui.Show(comboBox))
            {
                var clicked = new List<int>();
                comboBox.ButtonsClicked += index => clicked.Add(index);
                // Button numbers start at 1: the press at 170 hits the first image button and the
                // one at 195, nearest the right edge, hits the second.
                Ui.Down(comboBox, 170, 10);
                Ui.Down(comboBox, 195, 10);
                Assert.Equal(new[] { 1, 2 }, clicked);
                Assert.False(Ui.Field<PopupHandler>(comboBox, "_popupHandler").DroppedDown);

                // In Split style the arrow, left of the buttons, still opens the popup.
                typeof(MaterialDropDownControl).GetProperty("DropDownStyle", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(comboBox, DropDownStyle.Split);
                Ui.Down(comboBox, 150, 10);
                Assert.True(Ui.Field<PopupHandler>(comboBox, "_popupHandler").DroppedDown);
            }
        }

        [Fact]
        public void AnIconPushesTheTextAndLeavesTheArrowAtTheRightEdge()
        {
            var icon = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(icon))
            {
                g.Clear(Color.Red);
            }
            var comboBox = new MaterialComboBox { Width = 200, Height = 25, Icon = icon };
            using (Ui.Show(comboBox))
            using (var bitmap = new Bitmap(200, 25))
            using (var g = Graphics.FromImage(bitmap))
            {
                // OnPaint is called directly on an off-screen bitmap, so the pixels are exactly
                // what the control paints. The box has no text, so x 150 and x 170 both show plain
                // background, while x 190 lies on the arrow.
                Ui.Call(comboBox, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 200, 25)));
                // The down arrow's top row is drawn across the middle of the last 20 pixels.
                Assert.NotEqual(bitmap.GetPixel(170, 10), bitmap.GetPixel(190, 10));
                Assert.Equal(bitmap.GetPixel(170, 10), bitmap.GetPixel(150, 10));
            }
        }

        /// <summary>
        /// An empty subclass, so the test can create a MaterialItemListControl itself.
        /// </summary>
        private class ItemList : MaterialItemListControl
        {
        }

        [Fact]
        public void KeysAndSelectionScrollTheRowIntoView()
        {
            var list = new ItemList();
            for (var i = 0; i < 20; i++)
            {
                list.Items.Add(Item("Row " + i));
            }
            using (Ui.Show(list))
            {
                var scrollbar = Ui.Field<VScrollBar>(list, "_scrollbar");
                for (var i = 0; i < 6; i++)
                {
                    // Hover starts before row 0, so six Downs reach row 5, which spans 125 to 150.
                    // That row is scrolled until its bottom edge meets the bottom of the view,
                    // which leaves Value at 25.
                    Ui.CommandKey(list, Keys.Down);
                }
                Assert.Equal(25, scrollbar.Value);

                // Scrolled to 120, row 6 is in view and Down leaves the view where it is; a
                // row above the view is brought down to the top.
                Ui.Call(list, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -95));
                // The wheel's -95 delta moved Value from 25 to 120; row 6 (150 to 175) is already
                // inside the view, so Value stays.
                Ui.CommandKey(list, Keys.Down);
                Assert.Equal(6, list.HoverIndex);
                Assert.Equal(120, scrollbar.Value);
                Ui.Call(list, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, -130));
                // The -130 delta moves Value to 250, past row 7 (175 to 200), so this Down brings
                // row 7's top to the top: 175.
                Ui.CommandKey(list, Keys.Down);
                Assert.Equal(175, scrollbar.Value);

                // Selecting a row below the view puts its bottom edge at the bottom.
                Ui.Call(list, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 0, 0, 175));
                // The +175 delta scrolls back to 0. Return selects the hovered row 7, whose bottom
                // at 200 is below the view, hence 200 minus the list height.
                Ui.CommandKey(list, Keys.Return);
                Assert.Equal(200 - list.Height, scrollbar.Value);
            }

            // In a short list without a scrollbar, the last row is selected where it is.
            var shortList = new ItemList();
            shortList.Items.Add(Item("A"));
            shortList.Items.Add(Item("B"));
            using (Ui.Show(shortList))
            {
                // y 40 is in row 1, the last of the two 25-pixel rows.
                Ui.Click(shortList, 10, 40);
                Assert.Equal(0, Ui.Field<VScrollBar>(shortList, "_scrollbar").Value);
            }
        }

        [Fact]
        public void DropDownListKeysSkipSeparatorsAndClicksPickRows()
        {
            var list = new MaterialDropDownList();
            list.Items.Add(Item("A"));
            list.Items.Add(new MaterialItem { IsSperator = true });
            list.Items.Add(Item("B"));
            using (Ui.Show(list))
            {
                // Each item row is 25 high and the separator only 1.
                Assert.Equal(25 + 1 + 25, list.Height);
                var clicked = new List<int>();
                list.ItemClicked += (s, e) => clicked.Add(e.Index);

                // The second Down skips the separator at index 1 and lands on B at 2. Up skips it
                // again, back to 0, and Return reports row 0 through ItemClicked.
                Ui.CommandKey(list, Keys.Down);
                Ui.CommandKey(list, Keys.Down);
                Assert.Equal(2, list.HoverIndex);
                Ui.CommandKey(list, Keys.Up);
                Assert.Equal(0, list.HoverIndex);
                Ui.CommandKey(list, Keys.Return);

                // Rows run A 0–25, separator 25–26, B 26–51, so y 40 picks index 2.
                Ui.Click(list, 10, 40);
                // The separator row and the boundary between rows pick nothing.
                Ui.Click(list, 10, 25);
                Assert.Equal(new[] { 0, 2 }, clicked);
            }
        }
    }
}
