namespace JaltaFen.ShareRibbon
{
    /// <summary>
    /// Unknown is zero, the default for unset values; inserting members renumbers later ones.
    /// </summary>
    public enum FileType
    {
        Unknown = 0,
        Excel,
        Word,
        PowerPoint,
        Image,
        PDF,
        Audio,
        Video,
        Archive
    }
}
