/*
 * Holds a balance and a stake as doubles, both set once in the constructor and read through
 * getter-only properties.
 */
namespace Elrorex.Gdk.Payload
{
public class BalanceInsufficientPayload
{
    private double _balance;
    private double _stake;

    public BalanceInsufficientPayload(double balance, double stake)
    {
        _balance = balance;
        _stake = stake;
    }

    public double Balance
    {
        get {
            return _balance;
        }
    }

    public double Stake
    {
        get {
            return _stake;
        }
    }
}

}
