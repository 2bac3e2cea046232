/*
 * Callbacks a control gets when an item is inserted at an index or the list is cleared.
 */
namespace EMR.Winform.Controls
{
    public interface IMaterialItemListControl
    {
        void OnInsert(int index, MaterialItem item);

        void OnClear();
    }
}
