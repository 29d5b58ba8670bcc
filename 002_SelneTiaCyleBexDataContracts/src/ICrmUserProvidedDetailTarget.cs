/*
 * A CRM target that asks for a user detail, by parsed type and type string, plus a text-field
 * height ratio.
 */
namespace SelneTia.CyleBex.DataContracts
{
    public interface ICrmUserProvidedDetailTarget : ICrmTarget
    {
        CrmUserDetailType DetailType { get; }

        string DetailTypeString { get; }

        int TextFieldHeightRatio { get; }
    }
}
