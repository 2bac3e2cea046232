using System;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The item an event is about, with its position in the list.
    /// </summary>
    public class MaterialItemEventArgs : EventArgs
    {
        public int Index { get; set; }

        public string Text { get; set; }

        public string Name { get; set; }

        public object Value { get; set; }

        public bool Enabled { get; set; }
    }
}
