// Stand-in for UnityEngine.ISerializationCallbackReceiver (Unity engine): JsonUtility calls it around (de)serialization.
namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();

        void OnAfterDeserialize();
    }
}
