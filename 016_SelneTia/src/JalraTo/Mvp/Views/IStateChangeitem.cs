/*
 * Single-method contract for an item whose state change is applied through Apply.
 */
namespace SelneTia.JalraTo.Mvp.Views
{
    public interface IStateChangeitem
    {

        void Apply();

    }
}
