/*
 * Values mirror around Normal = 0, e.g. High -55555555 and Low 55555555.
 */
namespace SelneTia.Framework.Mvp.Models.Assets.Bundle
{
    public enum PriorityOrderEnum
    {
        Lowest = 99999999,
        Low = 55555555,
        Normal = 0,
        High = -55555555,
        Highest = -99999999
    }
}
