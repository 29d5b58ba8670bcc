/*
 * Replaces Image's mesh with a single simple quad whose second UV channel carries mask data for a
 * clipping shader; the image type is not consulted. ImageClipper supplies MaskOriginPoint,
 * MaskSize, the four MaskPoint corners and UseImageMask, then dirties the vertices so
 * OnPopulateMesh rebuilds. Without the image mask, each corner's UV1 is its mask point pushed out
 * by _offset and scaled down by 10000. With it, the quad is cut to its overlap with the mask rect
 * and both UV channels are re-interpolated.
 */
using UnityEngine;
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public class ClippedImage : Image
    {
        [SerializeField]
        private bool _dontMask;

        public bool UseImageMask = false;

        public Vector2 MaskOriginPoint = new Vector2(0, 0);
        public Vector2 MaskSize = new Vector2(0, 0);

        /// <summary>
        /// Half the per-axis gap between the drawn quad and sizeDelta, recomputed on every mesh
        /// rebuild; zero when _dontMask is set.
        /// </summary>
        private Vector2 _offset = Vector2.one;
        private static readonly Vector4 _defaultUVCoordinate = new Vector4(0, 0, 1, 1);
        /// <summary>
        /// UV1 for all four corners when the image mask is on but _dontMask is set, so every corner
        /// lies within 0.49 to 0.5.
        /// </summary>
        private static readonly Vector4 _defaultNomaskedUV2Coordinate = new Vector4(0.49f, 0.49f, 0.5f, 0.5f);
        private static readonly Vector3 _defaultNormal = Vector3.back;
        private static readonly Vector4 _defaultTangent = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
        /// <summary>
        /// UV1 given to every corner in the non-image-mask path when _dontMask is set.
        /// </summary>
        private static readonly Vector2 _dontMaskPointValue = new Vector2(-1, -1);

        private Vector2[] _maskPoint;

        private RectTransform _transform;

        /// <summary>
        /// Creates four zeroed corners on first use, so SetMaskPoint with index 0 to 3 works before
        /// any mask data arrives. The indexes follow the vertex order: bottom-left, top-left,
        /// top-right, bottom-right.
        /// </summary>
        public Vector2[] MaskPoint
        {
            get
            {
                if (_maskPoint == null || _maskPoint.Length < 4)
                {
                    _maskPoint = new[]
                    {
                        Vector2.zero, Vector2.zero, Vector2.zero, Vector2.zero
                    };
                }

                return _maskPoint;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            _transform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Stores half the difference between the drawn size and sizeDelta on each axis, since (1 -
        /// sizeDelta / width) * width * 0.5 equals (width - sizeDelta) / 2. For a quad 200 wide
        /// with sizeDelta.x of 100, transformedSize.x is 0.5 and _offset.x is 50. When the sizes
        /// match, the offset is zero.
        /// </summary>
        public void UpdateMultiplicator()
        {
            if (_dontMask)
            {
                _offset = Vector2.zero;
                return;
            }

            float ratio;
            var vertices = GetDrawingDimensions(false, out ratio);
            var width = Mathf.Abs(vertices.x - vertices.z);
            var height = Mathf.Abs(vertices.y - vertices.w);

            var transformedSize = new Vector2(_transform.sizeDelta.x / width, _transform.sizeDelta.y / height);


            _offset = new Vector2((1 - transformedSize.x) * width * 0.5f, (1 - transformedSize.y) * height * 0.5f);
        }

        public void SetMaskPoint(int num, Vector2 point)
        {
            MaskPoint[num] = point;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // The offset is refreshed first so the corner values written below match the current
            // size.
            UpdateMultiplicator();
            GenerateSimpleSprite(vh, preserveAspect);
        }

        private void GenerateSimpleSprite(VertexHelper vh, bool lPreserveAspect)
        {
            float pixelsPerUnit;
            var v = GetDrawingDimensions(false, out pixelsPerUnit);
            // Without a sprite, every UV0 is zero.
            var outerUv = overrideSprite != null ? DataUtility.GetOuterUV(overrideSprite) : Vector4.zero;
            var color32 = color;
            vh.Clear();

            if (UseImageMask)
            {
                if (_dontMask)
                {
                    SetNoMasked(vh, v, outerUv, color32);
                }
                else
                {
                    // The quad is cut to the mask rect first. UV0 is then re-interpolated from the
                    // sprite's outer UV, and UV1 from the unit square spread over the mask rect,
                    // so UV1 gives each cut corner's position within the mask as 0 to 1.
                    var vMaskeds = GetImageMaskedVertices(v);
                    var newUVCoordinates = GetImageMaskedUVCoordinate(v, vMaskeds, outerUv);
                    var maskOriginPoints = GetMaskPoints();
                    var newUV2maskOriginPointCoordinates = GetImageMaskedUVCoordinate(maskOriginPoints, vMaskeds, _defaultUVCoordinate);

                    vh.AddVert(new Vector3(vMaskeds.x, vMaskeds.y), color32, new Vector2(newUVCoordinates.x, newUVCoordinates.y), new Vector2(newUV2maskOriginPointCoordinates.x, newUV2maskOriginPointCoordinates.y), _defaultNormal, _defaultTangent);
                    vh.AddVert(new Vector3(vMaskeds.x, vMaskeds.w), color32, new Vector2(newUVCoordinates.x, newUVCoordinates.w), new Vector2(newUV2maskOriginPointCoordinates.x, newUV2maskOriginPointCoordinates.w), _defaultNormal, _defaultTangent);
                    vh.AddVert(new Vector3(vMaskeds.z, vMaskeds.w), color32, new Vector2(newUVCoordinates.z, newUVCoordinates.w), new Vector2(newUV2maskOriginPointCoordinates.z, newUV2maskOriginPointCoordinates.w), _defaultNormal, _defaultTangent);
                    vh.AddVert(new Vector3(vMaskeds.z, vMaskeds.y), color32, new Vector2(newUVCoordinates.z, newUVCoordinates.y), new Vector2(newUV2maskOriginPointCoordinates.z, newUV2maskOriginPointCoordinates.y), _defaultNormal, _defaultTangent);
                }
            }
            else
            {
                // Each corner's UV1 is its mask point moved outward by _offset, minus on the left
                // and bottom and plus on the right and top, then divided by 10000.
                vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(outerUv.x, outerUv.y), GetNormalizedVector(MaskPoint[0].x, -_offset.x, MaskPoint[0].y, -_offset.y), _defaultNormal, _defaultTangent);
                vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(outerUv.x, outerUv.w), GetNormalizedVector(MaskPoint[1].x, -_offset.x, MaskPoint[1].y, _offset.y), _defaultNormal, _defaultTangent);
                vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(outerUv.z, outerUv.w), GetNormalizedVector(MaskPoint[2].x, _offset.x, MaskPoint[2].y, _offset.y), _defaultNormal, _defaultTangent);
                vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(outerUv.z, outerUv.y), GetNormalizedVector(MaskPoint[3].x, _offset.x, MaskPoint[3].y, -_offset.y), _defaultNormal, _defaultTangent);
            }

            // Two triangles over the corners in bottom-left, top-left, top-right, bottom-right
            // order cover the quad.
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        private void SetNoMasked(VertexHelper vh, Vector4 v, Vector4 uv, Color32 color32)
        {
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(uv.x, uv.y), new Vector2(_defaultNomaskedUV2Coordinate.x, _defaultNomaskedUV2Coordinate.y), _defaultNormal, _defaultTangent);
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(uv.x, uv.w), new Vector2(_defaultNomaskedUV2Coordinate.x, _defaultNomaskedUV2Coordinate.w), _defaultNormal, _defaultTangent);
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(uv.z, uv.w), new Vector2(_defaultNomaskedUV2Coordinate.z, _defaultNomaskedUV2Coordinate.w), _defaultNormal, _defaultTangent);
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(uv.z, uv.y), new Vector2(_defaultNomaskedUV2Coordinate.z, _defaultNomaskedUV2Coordinate.y), _defaultNormal, _defaultTangent);
         
        }

        /// <summary>
        /// Divides MaskSize by the local scale so the mask keeps its size when this image is
        /// scaled: a MaskSize.x of 400 at localScale.x 2 gives 200 local units.
        /// </summary>
        private Vector2 GetMaskSize()
        {
            var scaleX = 1 / _transform.localScale.x;
            var scaleY = 1 / _transform.localScale.y;

            return new Vector2(MaskSize.x * scaleX, MaskSize.y * scaleY);
        }

        /// <summary>
        /// Intersects the drawn rect with the mask rect that starts at MaskOriginPoint; a drawn x
        /// range of 0 to 100 and a mask x range of 60 to 160 give 60 to 100.
        /// </summary>
        private Vector4 GetImageMaskedVertices(Vector4 originalVertex)
        {
            var maskSize = GetMaskSize();
            var maskVertices = new Vector4(MaskOriginPoint.x, MaskOriginPoint.y, MaskOriginPoint.x + maskSize.x, MaskOriginPoint.y + maskSize.y);
            var minX = Mathf.Max(maskVertices.x, originalVertex.x);
            var minY = Mathf.Max(originalVertex.y, maskVertices.y);
            var maxX = Mathf.Min(maskVertices.z, originalVertex.z);
            var maxY = Mathf.Min(originalVertex.w, maskVertices.w);

            return new Vector4(minX, minY, maxX, maxY);
        }

        private Vector4 GetMaskPoints()
        {
            var maskSize = GetMaskSize();

            return new Vector4(MaskOriginPoint.x, MaskOriginPoint.y, MaskOriginPoint.x + maskSize.x, MaskOriginPoint.y + maskSize.y);
        }

        /// <summary>
        /// Maps the masked rect into the UV range by its fraction within originalVertex. With
        /// original x 0 to 100, masked x 60 to 100 and UV x 0 to 0.5, the fractions are 0.6 and 1,
        /// giving UV x 0.3 to 0.5. Fractions are clamped to 0 to 1, so the result stays inside the
        /// given UV range.
        /// </summary>
        private Vector4 GetImageMaskedUVCoordinate(Vector4 originalVertex, Vector4 maskedVertex, Vector4 originalUV)
        {
            var originalVertexBottomLeft = new Vector2(originalUV.x, originalUV.y);
            var originalVertexTopRight = new Vector2(originalUV.z, originalUV.w);
            Vector4 originalVertexSize = new Vector2(Mathf.Abs(originalVertex.x - originalVertex.z), Mathf.Abs(originalVertex.y - originalVertex.w));
            var wPointA = (maskedVertex.x - originalVertex.x);
            var ndcPointA = Mathf.Clamp01(wPointA / originalVertexSize.x);
            var hPointA = (maskedVertex.y - originalVertex.y);
            var ndcYPointA = Mathf.Clamp01(hPointA / originalVertexSize.y);

            var wPointB = (maskedVertex.z - originalVertex.x);
            var ndcPointB = Mathf.Clamp01(wPointB / originalVertexSize.x);
            var hPointB = (maskedVertex.w - originalVertex.y);
            var ndcYPointB = Mathf.Clamp01(hPointB / originalVertexSize.y);

            var oldPointX = Mathf.Lerp(originalVertexBottomLeft.x, originalVertexTopRight.x, ndcPointA);
            var oldPointY = Mathf.Lerp(originalVertexBottomLeft.y, originalVertexTopRight.y, ndcYPointA);

            var oldPointZ = Mathf.Lerp(originalVertexBottomLeft.x, originalVertexTopRight.x, ndcPointB);
            var oldPointW = Mathf.Lerp(originalVertexBottomLeft.y, originalVertexTopRight.y, ndcYPointB);

            var newUV = new Vector4(oldPointX, oldPointY, oldPointZ, oldPointW);

            return newUV;
        }

        /// <summary>
        /// The same 10000 as ImageClipper.ValueToNormalize scales the point down: x 250 with offset
        /// -50 gives 0.02. With _dontMask set, every corner gets (-1, -1) instead.
        /// </summary>
        private Vector2 GetNormalizedVector(float x, float offsetX, float y, float offsetY)
        {
            if (_dontMask)
            {
                return _dontMaskPointValue;
            }

            return new Vector2((x + offsetX) / 10000, (y + offsetY) / 10000);
        }

        /// <summary>
        /// Returns the drawn rect as (minX, minY, maxX, maxY) in local space: the pixel-adjusted
        /// rect, inset by the sprite's padding as a fraction of the rounded sprite size. For a
        /// 100-wide sprite with left padding 10 in a rect at x 0 that is 200 wide, minX is 200 *
        /// 0.1 = 20.
        /// </summary>
        private Vector4 GetDrawingDimensions(bool shouldPreserveAspect, out float ratio)
        {
            var padding = overrideSprite == null ? Vector4.zero : DataUtility.GetPadding(overrideSprite);
            var size = overrideSprite == null ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
            var rect = GetPixelAdjustedRect();
            var spriteW = Mathf.RoundToInt(size.x);
            var spriteH = Mathf.RoundToInt(size.y);
            var returnValue = new Vector4(padding.x / spriteW, padding.y / spriteH, (spriteW - padding.z) / spriteW, (spriteH - padding.w) / spriteH);

            ratio = 1;

            if (shouldPreserveAspect && size.sqrMagnitude > 0.0f)
            {
                var fromWidthRatio = size.x / size.y;
                var toWidthRatio = rect.width / rect.height;
                ratio = fromWidthRatio;

                if (fromWidthRatio > toWidthRatio)
                {
                    var preSizeHeight = rect.height;
                    rect.height = rect.width * (1.0f / fromWidthRatio);
                    rect.y += (preSizeHeight - rect.height) * rectTransform.pivot.y;
                }
                else
                {
                    var preSizeWitdh = rect.width;
                    rect.width = rect.height * fromWidthRatio;
                    rect.x += (preSizeWitdh - rect.width) * rectTransform.pivot.x;
                }
            }

            returnValue = new Vector4(rect.x + (rect.width * returnValue.x), rect.y + (rect.height * returnValue.y), rect.x + (rect.width * returnValue.z), rect.y + (rect.height * returnValue.w));
           
            return returnValue;
        }
    }
}
