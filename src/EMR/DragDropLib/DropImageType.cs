namespace EMR.DragDropLib
{
    /// <summary>
    /// The shell's DROPIMAGETYPE: the icon shown beside a drop description.
    /// </summary>
    public enum DropImageType
    {
        Invalid = -1,
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 4,
        Label = 6,
        Warning = 7,
        NoImage = 8
    }
}
