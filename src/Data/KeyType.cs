namespace minermoleGUIcs.Data
{
    /// <summary>
    /// The type of a catalogue field, or of a search cloud entry.
    /// </summary>
    public enum KeyType
    {
        String,
        Int,
        Bool,
        Datetime,
        BsonDocument,
        MapReduce,
        Modify,
        GroupBy,
        NewQuery
    }
}
