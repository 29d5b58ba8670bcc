/*
 * Keeps a SpriteRenderer's size from being saved in a changed state: BakeSpriteSize records the
 * current size, as Reset does, and before each serialization RestoreSpriteSize writes that
 * recorded size back.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class SliceSpriteRendererPatch : MonoBehaviour, ISerializationCallbackReceiver
{
    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    [SerializeField]
    private Vector2 _bakedSpriteSize;

    /// <summary>
    /// Fetches the required SpriteRenderer when the serialized reference is empty.
    /// </summary>
    private SpriteRenderer SpriteRenderer
    {
        get
        {
            if (_spriteRenderer == null)
                _spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
            return _spriteRenderer;
        }
    }

    public void RestoreSpriteSize()
    {
        SpriteRenderer.size = _bakedSpriteSize;
    }

    public void BakeSpriteSize()
    {
        _bakedSpriteSize = SpriteRenderer.size;
    }

    void Reset()
    {
        BakeSpriteSize();
    }

    #region ISerializationCallbackReceiver

    public void OnBeforeSerialize()
    {
        RestoreSpriteSize();
    }

    public void OnAfterDeserialize()
    {
    }

    #endregion
}
