namespace MiniFramework
{
    /// <summary>
    /// Kind of a level entity; the "t" number in the level data.
    /// </summary>
    public enum EntityTag
    {
        RoleAction = 0,
        SelectAction = 1,
        SelectOk = 2,
        SelectError = 3,
        LevelEnd = 4
    }
}
