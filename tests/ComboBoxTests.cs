using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EMR.Winform.Controls;
using EMR.Winform.PopupControl;
using Xunit;

namespace EMR.Winform.Tests
{
    public class ComboBoxTests
    {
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

                Ui.Down(comboBox, 190, 10);
                Assert.True(popup.DroppedDown);
                var list = (MaterialDropDownList)popup.DropDownControl;
                Assert.Equal(new Rectangle(0, 0, comboBox.Width, 75), list.Bounds);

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
                Ui.Down(comboBox, 170, 10);
                Ui.Down(comboBox, 195, 10);
                Assert.Equal(new[] { 1, 2 }, clicked);
                Assert.False(Ui.Field<PopupHandler>(comboBox, "_popupHandler").DroppedDown);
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
                Assert.Equal(25 + 1 + 25, list.Height);
                var clicked = new List<int>();
                list.ItemClicked += (s, e) => clicked.Add(e.Index);

                Ui.CommandKey(list, Keys.Down);
                Ui.CommandKey(list, Keys.Down);
                Assert.Equal(2, list.HoverIndex);
                Ui.CommandKey(list, Keys.Up);
                Assert.Equal(0, list.HoverIndex);
                Ui.CommandKey(list, Keys.Return);

                Ui.Click(list, 10, 40);
                // The separator row and the boundary between rows pick nothing.
                Ui.Click(list, 10, 25);
                Assert.Equal(new[] { 0, 2 }, clicked);
            }
        }
    }
}
