using System;

namespace EMR.Winform.Controls
{
    /// <summary>
    /// The first and last date of a range.
    /// </summary>
    public class DateRange
    {
        public DateTime Min { get; set; }

        public DateTime Max { get; set; }
    }
}
