/*
 * Exposes the current level as an int and progress as a float Percentage.
 */
using SelneTia.JalraTo.Mvp.Models;

namespace SelneTia.JalraTo.Mvp.Presenters
{
    public interface IUserExperience
    {
        int Level { get; }
        float Percentage { get; }
    }
}
