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
                Assert.Equal(1, navigation.SelectedIndex);
                Ui.Click(navigation, 100, 15);
                Assert.Equal(1, changes);

                // The right arrow scrolls until the last item is shown; then it is gone and a
                // click there picks the last item.
                for (var i = 0; i < 3; i++)
                {
                    Ui.Click(navigation, 240, 15);
                }
                Ui.Click(navigation, 240, 15);
                Assert.Equal("Item 5", navigation.SelectedItem.Text);
                Ui.Click(navigation, 100, 15);
                Assert.Equal("Item 4", navigation.SelectedItem.Text);

                Ui.Click(navigation, 10, 15);
                Ui.Click(navigation, 100, 15);
                Assert.Equal(3, navigation.SelectedIndex);

                navigation.SelectItem("item0");
                Assert.Equal(0, navigation.SelectedIndex);
                navigation.Items.Clear();
                Assert.Equal(-1, navigation.SelectedIndex);
                Assert.Equal(6, changes);
            }
        }
    }
}
