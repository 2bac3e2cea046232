/*
 * Turns the drop-down base into a single-selection list. A MaterialDropDownList is installed as
 * the popup content. Clicking one of its items copies that item's text into Text, moves
 * SelectedIndex (raising SelectedIndexChanged only on a real change) and closes the popup. The
 * text area is drawn with the selected item's text, or with the localized Hint in the prompt color
 * while nothing is selected. Items and SelectedItem both come from the one list instance created
 * in the constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Text;

namespace EMR.Winform.Controls
{
    public class MaterialComboBox : MaterialDropDownControl
    {
        private MaterialDropDownList _dropDownControl;
        /// <summary>
        /// Makes the protected base style public; setting it repaints through the base setter.
        /// </summary>
        public new DropDownButtonStyle ButtonStyle
        {
            get => base.ButtonStyle;
            set => base.ButtonStyle = value;
        }

        [System.ComponentModel.Browsable(false)]
        public MaterialItemCollection Items => _dropDownControl?.Items;

        public event EventHandler SelectedIndexChanged;

        /// <summary>
        /// Scans the items in order with obj.Equals, so equality is whatever the argument's type
        /// defines. It returns the first match, or -1 when there are no items or none match.
        /// </summary>
        public int IndexOf(object obj)
        {
            if (Items == null || Items.Count == 0) return -1;
            var index = 0;
            foreach (var o in Items)
            {
                if (obj.Equals(o)) return index;
                index++;
            }
            return -1;
        }

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                // SelectedItem is refreshed before the change test, so assigning the current index
                // again still re-reads Items. Any negative value clears it to null.
                SelectedItem = value < 0 ? null : Items[value];
                // The event and the repaint happen only when the index really changes.
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                Invalidate();
            }
        }

        [System.ComponentModel.Browsable(false)]
        public MaterialItem SelectedItem { get; private set; }

        private int _selectedIndex = -1;

        [System.ComponentModel.Browsable(false)]
        public new MaterialImageButtonCollection Buttons => base.Buttons;
        public event MaterialImageButtonDelegate ButtonsClicked;

        public string Hint { get; set; } = "请选择";
        private readonly StringFormat _sf = new StringFormat
        {
            Alignment = StringAlignment.Near,
            LineAlignment = StringAlignment.Center
        };

        public MaterialComboBox()
        {
            FixDropDownControlWidth = true;
            InitDropDownControl();
        }

        private void InitDropDownControl()
        {
            _dropDownControl = new MaterialDropDownList();
            _dropDownControl.ItemClicked += DropDownControl_ItemClicked;
            DropDownControl = _dropDownControl;
        }

        /// <summary>
        /// Runs each time the base raises Popup, so a hover mark left from the previous opening is
        /// cleared.
        /// </summary>
        protected override void OnPopup()
        {
            _dropDownControl.ClearHoverState();
        }

        private void DropDownControl_ItemClicked(object sender, MaterialItemEventArgs args)
        {
            // Clicking the already selected item leaves Text and the index unchanged and only
            // closes the list.
            if (SelectedIndex != args.Index)
            {
                Text = args.Text;
                SelectedIndex = args.Index;
            }

            HideDropDown();
        }

        /// <summary>
        /// Left empty, so in a non-Dropdown style a click on the text area does nothing here.
        /// </summary>
        protected override void OnButtonClicked()
        {

        }

        protected override void OnDrawText(Graphics g, Rectangle textRect)
        {
            // Nothing is drawn when no item is selected and Hint is null or empty.
            if (SelectedItem == null && string.IsNullOrEmpty(Hint))
                return;

            var text = SelectedItem == null ? LocalizationManager.GetText(Hint) : SelectedItem.Text;
            var foreColor = SelectedItem == null ? Theme.TextColor.PromptText : ForeColor;

            // Centers vertically the same way as the base: Height 23 and a 17-pixel text give a
            // 19-pixel box at offset 2. This class's own _sf is used, so the base TextAlign has no
            // effect here.
            var textSize = g.MeasureString(text, Font);
            var height = Height > textSize.Height + 2 ? (int)textSize.Height + 2 : Height;
            var yOffset = Height > textSize.Height + 2 ? (Height - (int)textSize.Height - 2) / 2 : 0;
            textRect.X += ContentPadding;
            textRect.Width -= ContentPadding;
            textRect.Y += yOffset;
            textRect.Height = height;

            using (SolidBrush foreBrush = new SolidBrush(foreColor))
            {
                g.DrawString(text, Font, foreBrush, textRect, _sf);
            }
        }

        /// <summary>
        /// Passes on the 1-based button index computed in the base OnMouseDown.
        /// </summary>
        protected override void OnImageButtonClicked(int imgBtnIndex)
        {
            ButtonsClicked?.Invoke(imgBtnIndex);
        }
    }
}
