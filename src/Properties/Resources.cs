using System.Collections.Generic;
using System.Drawing;

namespace EMR.Winform.Properties
{
    /// <summary>
    /// The 10x10 images embedded from the Resources folder, each loaded once.
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> Images = new Dictionary<string, Bitmap>();

        internal static Bitmap Up => GetImage("Up");

        internal static Bitmap Down => GetImage("Down");

        internal static Bitmap Left => GetImage("Left");

        internal static Bitmap Right => GetImage("Right");

        internal static Bitmap Check => GetImage("Check");

        internal static Bitmap ArrowLeft => GetImage("ArrowLeft");

        internal static Bitmap ArrowRight => GetImage("ArrowRight");

        private static Bitmap GetImage(string name)
        {
            if (!Images.TryGetValue(name, out var image))
            {
                var stream = typeof(Resources).Assembly.GetManifestResourceStream("EMR.Winform.Resources." + name + ".png");
                // A Bitmap needs its stream for as long as it lives, so the stream is not closed.
                image = new Bitmap(stream);
                Images[name] = image;
            }
            return image;
        }
    }
}
