/*
 * Lays tile boxes along a path component found on the same GameObject when gizmos are drawn,
 * spacing them by tile width and TileDistance and shifting them by Offset. The path gets half of
 * Width and Depth, and a Width by TileHeight by Depth box is drawn around the local origin. A
 * speed value decays by Inertia each fixed step, and ApplyMovement adds it to Offset. The number
 * of boxes comes from a lazily created CarouselData.
 */
using UnityEngine;
using SelneTia.JalraTo.Geometry;

namespace SelneTia.JalraTo.Carousel.Generic
{
	public class CarouselPathPositioner<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> : MonoBehaviour
		where CarouselSlotMediatorType : CarouselSlotMediator<CarouselSlotType, CaroselTileType>
		where CarouselSlotType : CarouselSlot<CaroselTileType>
		where CaroselTileType : ICarouselTile
	{
		public float Width = 40f;
		public float Depth = 20f;
		public float TileWidth = 10f;
		public float TileHeight = 10f;
		public float TileDepth = 3f;
		public float TileDistance = 5f;
		public float Inertia = 0.95f;
		public float Offset;

		private CarouselData<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> _modelData;

		private IPath _coordinateProjector;

		private Transform _transform;

		private Bounds _bound;

		private Camera _mainCamera;

		private float _speed;

		protected float HalfWidth
		{
			get
			{
				return Width * 0.5f;
			}
		}

		protected float HalfDepth
		{
			get
			{
				return Depth * 0.5f;
			}
		}

		protected Transform Transform
		{
			get
			{
				if (_transform == null)
				{
					_transform = GetComponent<Transform>();
					// First access also builds the bounds box, so gizmos drawn before Start still
					// have a size.
					UpdateBounds();
				}
				return _transform;
			}
		}

		protected Camera MainCamera
		{
			get
			{
				if (_mainCamera == null)
				{
					_mainCamera = Camera.main;
				}
				return _mainCamera;
			}
		}

		protected CarouselData<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType> ModelData
		{
			get
			{
				if (_modelData == null)
				{
					_modelData = new CarouselData<CarouselSlotMediatorType, CarouselSlotType, CaroselTileType>();
				}
				return _modelData;
			}
		}

		protected IPath CoordinateProjector
		{
			get
			{
				if (_coordinateProjector == null)
				{
					_coordinateProjector = GetComponent(typeof(IPath)) as IPath;
				}
				return _coordinateProjector;
			}
		}

		private void Start()
		{
			UpdateBounds();
		}

		private void UpdateBounds()
		{
			_bound = new Bounds(Vector3.zero, new Vector3(Width, TileHeight, Depth));
		}

		private void UpdateProjector()
		{
			CoordinateProjector.Width = HalfWidth;
			CoordinateProjector.Depth = HalfDepth;
		}

		protected float GetWitdhInCurve(float tileW)
		{
			// Scales a tile width from path-length units into the Width span; with Width 40 and a
			// path length of 80, a 10-wide tile covers 5.
			return tileW * (Width / _coordinateProjector.PathLenght);
		}

		private void Updated()
		{
			ApplyMovement();
		}

		private void FixedUpdate()
		{
			ApplyInertia();
		}

		private void ApplyMovement()
		{
			Offset += _speed * Time.deltaTime;
		}

		private void ApplyInertia()
		{
			// At 0.95 per fixed step, speed falls below half after 14 steps.
			_speed *= Inertia;
		}

		private void OnDrawGizmos()
		{
			UpdateProjector();
			var matrix = Transform.localToWorldMatrix;
			Gizmos.matrix = matrix;
			Vector3 originOffset = _bound.center;
			Gizmos.DrawWireCube(originOffset, _bound.size);
			var lastOffset = Offset;
			for (int i = 0; i < ModelData.Slots.Length; i++)
			{
				var w = TileWidth;
				// Even indices draw a double-width tile, so slots alternate between 2x and 1x
				// TileWidth.
				if (i % 2 == 0)
				{
					w *= 2f;
				}
				var width = GetWitdhInCurve(w);
				// Offset tracks tile centres: half a width is added before placing and the other
				// half plus TileDistance after. With Offset 0, Width 40, a path length of 80 and
				// TileWidth 10, slot 0 is 20 wide, spans 10 and centres at 5, giving t = (5 + 20)
				// / 40 = 0.625; the next slot starts from 15.
				lastOffset += width * 0.5f;
				Gizmos.color = Color.white;
				// Only tiles whose centre lies within half of Width on either side of the origin
				// are drawn.
				if (lastOffset >= -HalfWidth && lastOffset <= HalfWidth)
				{
					Gizmos.matrix = matrix;
					var t = (lastOffset + HalfWidth) / Width;
					var point = CoordinateProjector.GetPoint(t);
					var position = point.Position;
					Gizmos.color = Color.red;
					var rotation = point.Rotation * Quaternion.Euler(new Vector3(0, 90, 0));
					Gizmos.matrix = (matrix * Matrix4x4.TRS(position, rotation, Vector3.one));
					Gizmos.DrawWireSphere(Vector3.zero, 0.02f);
					Gizmos.DrawWireCube(Vector3.zero, new Vector3(w, TileHeight, TileDepth));
				}
				lastOffset += width * 0.5f + TileDistance;
			}
		}
	}
}
