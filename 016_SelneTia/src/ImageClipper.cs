/*
 * Clips every ClippedImage below this RectTransform by giving them one shared material. The
 * material uses a clip shader, or its image-mask variant with MaskTexture when UseImageMask is
 * set. OnEnable builds the material first, then Initialize collects the children, including
 * inactive ones, and seeds each last position with infinity so the first Update counts every child
 * as moved. Update recomputes all mask data and dirties every child mesh whenever any child's
 * local position has changed by more than 0.01.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ImageClipper : MonoBehaviour
{
	/// <summary>
	/// Divisor that scales rect sizes down for the _CutVector and _MaskSize shader values;
	/// ClippedImage divides its mask points by the same 10000.
	/// </summary>
	public const float ValueToNormalize = 10000;
	private Material _material;
	private ClippedImage[] _images;
	private RectTransform[] _childTransforms;
	private Vector3[] _childLastLocalPosition;
	private RectTransform _transform;
	private Vector3[] _worldCorners = new Vector3[4];
    private Vector4 _cutVector;
    private Vector2 _size;
	public bool UseImageMask = false;
	public Texture MaskTexture;

	private void OnEnable()
	{
		Shader shader = null;

		if (UseImageMask)
		{
			shader = Shader.Find("SelneTia/UI/UIImageClipped");
		}
		else
		{
			shader = Shader.Find("SelneTia/UI/UIClipped");
		}
		
		_material = new Material(shader);

		if (UseImageMask)
		{
			_material.SetTexture("_MaskTexture", MaskTexture);
		}

		_transform = (RectTransform) transform;
        Initialize();
    }

    private void Initialize()
    {
        _images = GetComponentsInChildren<ClippedImage>(true);
        _childTransforms = new RectTransform[_images.Length];
        _childLastLocalPosition = new Vector3[_images.Length];

        for (var i = 0; i < _images.Length; i++)
        {
            _images[i].material = _material;
            _images[i].UseImageMask = UseImageMask;
            _childTransforms[i] = _images[i].GetComponent<RectTransform>();
            _childLastLocalPosition[i] = Vector3.one * float.PositiveInfinity;
        }

        UpdateVertices();
    }

    void OnStart()
    {
        Initialize();
    }

	/// <summary>
	/// Fills the image's mask data from the two transforms. The offset is transformTo's pivot
	/// scaled by the clipper's _size. The mask origin is the point at minus that offset in
	/// transformFrom's space, expressed in transformTo's local space. Each of transformTo's world
	/// corners, in bottom-left, top-left, top-right, bottom-right order, is brought into
	/// transformFrom's local space, shifted by the offset, and stored as a mask point at that
	/// index.
	/// </summary>
	public void GetRelativeRect(ClippedImage image, RectTransform transformFrom, RectTransform transformTo)
	{
        transformTo.GetWorldCorners(_worldCorners);

        var pivot = transformTo.pivot;
        // Each pivot component scales its own axis.
        var pivotOffset = Vector2.Scale(pivot, _size);

        image.MaskSize = _size;
        var maskOriginPoint = transformTo.InverseTransformPoint(transformFrom.TransformPoint(-pivotOffset));

        image.MaskOriginPoint = maskOriginPoint;

		for (var i = 0; i < 4; i++)
		{
			_worldCorners[i] = transformFrom.InverseTransformPoint(_worldCorners[i]);

		    var lowerBoundX = _worldCorners[i].x + pivotOffset.x;
            var lowerBoundY = _worldCorners[i].y + pivotOffset.y;

            image.SetMaskPoint(i, new Vector2(lowerBoundX, lowerBoundY));
		}
	}

	private void Update()
	{
		var update = false;

		for (var i = 0; i < _childLastLocalPosition.Length; i++)
		{
			if (Vector3.Distance(_childLastLocalPosition[i], _childTransforms[i].localPosition) > 0.01f)
			{
				_childLastLocalPosition[i] = _childTransforms[i].localPosition;
				update = true;
			}
		}

		if (update)
		{
			UpdateVertices();
		}
	}

	private void UpdateVertices()
	{
		// For a 500 x 300 clipper rect, _CutVector becomes (0, 0, 0.05, 0.03).
		_cutVector = new Vector4(0, 0, _transform.rect.width, _transform.rect.height) / ValueToNormalize;
        var maskSize = new Vector2(_size.x, _size.y) / ValueToNormalize;

        _size = _transform.sizeDelta;

		_material.SetVector("_CutVector", _cutVector);
        _material.SetVector("_MaskSize", maskSize);

        for (var i = 0; i < _images.Length; i++)
		{
			GetRelativeRect(_images[i], _transform, _childTransforms[i]);
			_images[i].SetVerticesDirty();
		}
	}
}
