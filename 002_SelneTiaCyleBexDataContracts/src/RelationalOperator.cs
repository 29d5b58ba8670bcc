/*
 * Comparison operators; GreaterThanOrEquals is zero, so an unset value reads as it rather than as
 * an unknown.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public enum RelationalOperator
    {
        GreaterThanOrEquals,
        LessThanOrEquals,
        GreaterThan,
        LessThan,
        IsEquals,
        IsNotEquals,
        Between
    }
}
