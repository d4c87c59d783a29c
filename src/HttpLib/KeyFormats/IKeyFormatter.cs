namespace HttpLib.KeyFormats
{
    /// <summary>
    /// Marks a class that reads or writes keys in one key blob format.
    /// </summary>
    internal interface IKeyFormatter
    {
    }
}
