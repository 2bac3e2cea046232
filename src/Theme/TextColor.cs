/*
 * Settable Color holder for text colours; each main text role is paired with a Reverse variant,
 * and a prompt colour stands alone.
 */
using System.Drawing;

namespace EMR.Winform.Theme
{
    public class TextColor
    {
        public Color Title { get; set; }

        public Color TitleReverse { get; set; }

        public Color PrimaryText { get; set; }

        public Color PrimaryTextReverse { get; set; }

        public Color SecondaryText { get; set; }

        public Color SecondaryTextReverse { get; set; }
        public Color PromptText { get; set; }
    }
}
