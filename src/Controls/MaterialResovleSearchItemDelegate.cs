/*
 * Turns a search string into the list of MaterialItem results to show.
 */
using System.Collections.Generic;

namespace EMR.Winform.Controls
{
    public delegate List<MaterialItem> MaterialResovleSearchItemDelegate(string searchString);
}
