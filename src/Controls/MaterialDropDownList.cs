/*
 * Item list used as the popup content of a combo box. Checkboxes and the selected-item background
 * are turned off, and hover stays shown after the mouse leaves. Each item click becomes an
 * ItemClicked event carrying the item's index, text, name, value and enabled flag.
 */
namespace EMR.Winform.Controls
{
    public class MaterialDropDownList : MaterialItemListControl
    {
        public new bool AutoHeight
        {
            get => base.AutoHeight;
            set => base.AutoHeight = value;
        }

        public new int MaxVisiableItemCount
        {
            get => base.MaxVisiableItemCount;
            set => base.MaxVisiableItemCount = value;
        }

        public event MaterialItemEventDelegate ItemClicked;

        public MaterialDropDownList()
        {
            IsDrawCheckBox = false;
            IsDrawSelectedBackColor = false;
            IsDrawHoverWhenMouseOut = true;
        }

        protected override void OnItemClicked(int index)
        {
            InvokeItemClick(index);
        }

        /// <summary>
        /// Public, so a click can also be raised from code. Indexes outside 0..Count-1 are ignored
        /// without an event.
        /// </summary>
        public void InvokeItemClick(int index)
        {
            if (index < 0 || index >= Items.Count) return;
            ItemClicked?.Invoke(this, new MaterialItemEventArgs
            {
                Index = index,
                Text = Items[index].Text,
                Name = Items[index].Name,
                Value = Items[index].Value,
                Enabled = Items[index].Enable
            });
        }
    }
}
