// Stands in for the IronSource ads SDK: the placement of a rewarded ad, handed to the rewarded event.
public class IronSourcePlacement
{
}
