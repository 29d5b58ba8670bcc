/*
 * Kinds of field a LiveOps form display action collects; Unknown comes first.
 */
namespace SelneTia.Framework.Mvp.Models.LiveOps.DisplayActions
{
    public enum FormType
    {
        Unknown,
        Email,
        Phone,
        Name,
        PostalAddress
    }
}
