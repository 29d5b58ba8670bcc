/*
 * Stages a traced method can report: started, completed or failed.
 */
namespace SelneTia.Framework.Mvp.Models.NewRelic
{
    public enum NewRelicMethod
    {
        Started,
        Completed,
        Failed
    }
}
