using System.Collections.ObjectModel;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The ordered items of a control; adding, inserting and clearing are reported to the owner.
    /// </summary>
    public class MaterialItemCollection : Collection<MaterialItem>
    {
        private readonly IMaterialItemListControl _owner;

        public MaterialItemCollection(IMaterialItemListControl owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, MaterialItem item)
        {
            base.InsertItem(index, item);
            _owner.OnInsert(index, item);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            _owner.OnClear();
        }
    }
}
