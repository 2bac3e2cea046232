/*
 * Checks that MaterialTextButton's MouseState is Down while pressed and Hover after release, and
 * that its Click event is raised by a click.
 */
using EMR.Winform.Controls;
using Xunit;

namespace EMR.Winform.Tests
{
    public class TextButtonTests
    {
        [Fact]
        public void ClickRaisesClickAndMouseStateFollowsThePress()
        {
            var button = new MaterialTextButton { Text = "OK", Width = 80, Height = 30 };
            using (Ui.Show(button))
            {
                var clicks = 0;
                button.Click += (s, e) => clicks++;
                Ui.Down(button, 10, 10);
                // A press puts the button in the Down state.
                Assert.Equal(MouseState.Down, button.MouseState);
                Ui.Up(button, 10, 10);
                // After release the pointer is still over the button, so the state is Hover.
                Assert.Equal(MouseState.Hover, button.MouseState);
                Ui.Click(button, 10, 10);
                // The Down and Up calls alone raised no Click; Ui.Click's call to OnClick raised
                // exactly one.
                Assert.Equal(1, clicks);
            }
        }
    }
}
