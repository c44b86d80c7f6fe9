namespace SysMessagingItems
{
    /// <summary>
    /// Where a search filter comes from: a criteria row (None) or the keyword box (Global).
    /// </summary>
    public enum FilterType
    {
        None,
        Global
    }
}
