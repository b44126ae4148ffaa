namespace Common
{
    /// <summary>
    /// Scene node ids of the menu's objects; their bits stay clear of the collision ids (1 border,
    /// 2 player, 4 enemy).
    /// </summary>
    internal enum ObjectIDs
    {
        menu = 8
    }
}
