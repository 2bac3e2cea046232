using System.Collections.ObjectModel;
using System.Drawing;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The ordered images of a control's image buttons; adding and clearing are reported to the
    /// owner.
    /// </summary>
    public class MaterialImageButtonCollection : Collection<Image>
    {
        private readonly IImageButtonControl _owner;

        public MaterialImageButtonCollection(IImageButtonControl owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, Image item)
        {
            base.InsertItem(index, item);
            _owner.OnImageButtonAdd(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _owner.OnImageButtonsClear();
        }
    }
}
