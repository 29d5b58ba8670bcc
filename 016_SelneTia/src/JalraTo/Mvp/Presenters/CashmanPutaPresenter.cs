/*
 * Declares a presenter type deriving from PresenterBehaviour with one parameterless public method.
 */
namespace SelneTia.JalraTo.Mvp.Presenters
{
    public class CashmanPutaPresenter : PresenterBehaviour
    {
        public void PutaGrande()
        {

        }
    }
}
