/*
 * Backend environments the app can target, plus an Invalid member.
 */
namespace SelneTia.CyleBex.Infrastructure
{
    public enum EnvironmentType
    {
        Staging,
        Uat,
        Production,
        Invalid
    }
}
