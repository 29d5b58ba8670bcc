namespace SelneTia.JalraTo.Data.Collectables.Boxes
{
    /// <summary>
    /// Which of a box tier's sprites is shown.
    /// </summary>
    public enum BoxSpriteType
    {
        Inventory,
        BetUpTooltipBackground,
        Notification
    }
}
