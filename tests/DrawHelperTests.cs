/*
 * Checks DrawHelper against exact geometry and pixels: path bounds and hit points, arrow triangle
 * vertices, colour blending, and the arrow and check-box images drawn into a 30 by 30 bitmap with
 * the current theme.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EMR.Winform.Theme;
using Xunit;

namespace EMR.Winform.Tests
{
    public class DrawHelperTests
    {
        [Fact]
        public void PathsFillTheirRectangle()
        {
            using (var path = DrawHelper.CreateRoundRect(new Rectangle(0, 0, 100, 40), 5))
            {
                Assert.Equal(new RectangleF(0, 0, 100, 40), path.GetBounds());
                // The radius-5 corner leaves the point 0.5, 0.5 outside, while the bounds still
                // cover the full rectangle.
                Assert.False(path.IsVisible(0.5f, 0.5f));
                Assert.True(path.IsVisible(50, 20));
            }
            using (var path = DrawHelper.CreateArrowPath(new Rectangle(0, 0, 20, 20), ArrowDirection.Up))
            {
                var points = path.PathPoints.Distinct().ToArray();
                // Distinct drops the repeated closing point. In the 20-pixel square the Up
                // triangle is 10 wide and 5 high, centred on 10, 10: base at y 12.5, apex at 7.5.
                Assert.Equal(new[] { new PointF(5, 12.5f), new PointF(15, 12.5f), new PointF(10, 7.5f) }, points);
            }
            // A direction outside the enum throws instead of returning a path.
            Assert.Throws<ArgumentOutOfRangeException>(() => DrawHelper.CreateArrowPath(Rectangle.Empty, (ArrowDirection)99));
        }

        [Fact]
        public void BlendMixesByTheWeightOrTheFrontAlpha()
        {
            // White mixed with Black at weight 64 keeps 191 in each channel, so the weight is
            // roughly Black's share out of 255.
            Assert.Equal(Color.FromArgb(191, 191, 191), DrawHelper.BlendColor(Color.White, Color.Black, 64));
            // Without a weight the second colour's alpha decides: alpha 0 leaves the first colour
            // as it is, and opaque Red replaces White.
            Assert.Equal(Color.FromArgb(10, 20, 30), DrawHelper.BlendColor(Color.FromArgb(10, 20, 30), Color.FromArgb(0, Color.Red)));
            Assert.Equal(Color.FromArgb(255, 0, 0), DrawHelper.BlendColor(Color.White, Color.Red));
        }

        [Fact]
        public void ArrowsAndCheckBoxesDrawTheirImages()
        {
            var theme = ThemeManager.Instance.Theme;
            using (var bitmap = new Bitmap(30, 30))
            using (var g = Graphics.FromImage(bitmap))
            {
                DrawHelper.DrawArrow(g, new Rectangle(0, 0, 30, 30), ArrowDirection.Down);
                // The 10x10 image is centred: the triangle's top row spans it, its tip is below.
                Assert.Equal(255, bitmap.GetPixel(10, 13).A);
                Assert.Equal(0, bitmap.GetPixel(10, 17).A);

                DrawHelper.DrawCheckBox(g, new Rectangle(0, 0, 12, 12), true, false);
                // Checked, the box's corner pixel is the theme's Primary. With the two flags the
                // other way round, the corner is still Primary but the inside at 5, 5 keeps the
                // white it was cleared to.
                Assert.Equal(theme.ThemeColor.Primary.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                g.Clear(Color.White);
                DrawHelper.DrawCheckBox(g, new Rectangle(0, 0, 12, 12), false, true);
                Assert.Equal(theme.ThemeColor.Primary.ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(5, 5).ToArgb());
            }
        }
    }
}
