/*
 * Anything that can be filled from a JSON string through SetData.
 */
namespace SelneTia.JalraTo.Mvp.Models.Assets
{
    public interface ISerializableData
    {
        void SetData(string json);
    }
}
