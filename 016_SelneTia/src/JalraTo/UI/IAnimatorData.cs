/*
 * Animator data that is sampled at a given float time through Evaluate.
 */
namespace SelneTia.JalraTo.UI
{
    public interface IAnimatorData
    {

        void Evaluate(float time);

    }
}
