namespace JaltaFen.ShareRibbon
{
    /// <summary>
    /// Unknow is zero, the default for unset values; inserting members renumbers later ones.
    /// </summary>
    public enum FileType
    {
        Unknow = 0,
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
