/*
 * Draws editor gizmos that preview the showcase layout of the sibling CashManShowCaseBehaviour. On
 * each gizmo pass it asks the behaviour to refresh its bounds and projector, then draws the
 * showcase bounds. It lays tiles out along the local x axis, starting at the behaviour's position
 * times its direction and advancing by projected tile width plus tile distance. Tiles whose centre
 * falls within the showcase width are drawn twice: as a white flat box and as a red box placed on
 * the projector's path. The model's slots supply the tiles, or 80 placeholder tiles are used when
 * there are none, and green and red spheres mark the left and right border offsets on the path.
 */
using SelneTia.JalraTo.Geometry;
using UnityEngine;
using UnityEngine.Assertions;

namespace SelneTia.JalraTo.Carousel
{
    /// <summary>
    /// Behaviour responsible for drawing ShowCase gyzmos 
    /// </summary>
    [RequireComponent(typeof(CashManShowCaseBehaviour))]
    public class ShowCaseBehaviourGizmoDrawer : MonoBehaviour
    {
        private CashManShowCaseBehaviour _ShowCaseBehaviour;

        /// <summary>
        /// Fetched on first use; RequireComponent makes Unity add the behaviour together with this
        /// drawer.
        /// </summary>
        private CashManShowCaseBehaviour ShowCaseBehaviour
        {
            get
            {
                if (_ShowCaseBehaviour == null)
                {
                   _ShowCaseBehaviour = GetComponent<CashManShowCaseBehaviour>();
                }

                return _ShowCaseBehaviour;
            }
        }

        private void OnDrawGizmos()
        {
            DrawGizmos();
        }

        private void DrawGizmos()
        {
            // OnDrawGizmos also runs in edit mode, and these updates come before any drawing reads
            // Bound or CoordinateProjector.
            ShowCaseBehaviour.UpdateBounds();
            ShowCaseBehaviour.UpdateProjector();

            if (ShowCaseBehaviour.ModelData.Slots.Length == 0)
            {
                DrawDefaultTiles();                
            }
            else
            {
                DrawTiles();    
            }
        }

        private void DrawDefaultTiles()
        {
            Matrix4x4 baseMatrix = ShowCaseBehaviour.Transformation.localToWorldMatrix;

            Gizmos.matrix = baseMatrix;

            Vector3 centerPosition = ShowCaseBehaviour.Bound.center;

            // draw shoecase borders
            Gizmos.DrawWireCube(centerPosition, ShowCaseBehaviour.Bound.size);

            float currentPositionX = ShowCaseBehaviour.Position * ShowCaseBehaviour.Direction;

            for (int i = 0; i < 80; i++)
            {
                float tileWidth = ShowCaseBehaviour.TileWidth;

                // Even-indexed placeholders are double width, giving an alternating wide and
                // narrow pattern.
                if (i%2 == 0)
                {
                    tileWidth *= 2;
                }

                float halfProjectedTileWidth = ShowCaseBehaviour.GetProjectedValue(tileWidth);

                // The centre is reached by adding half the projected width; the other half plus
                // TileDistance is added after drawing. Example: projected widths 2 then 1,
                // TileDistance 0.1, starting at 0, put the centres at 1 and 2.6 and the next start
                // at 3.2.
                currentPositionX += halfProjectedTileWidth*0.5f;

			    float x = currentPositionX;
                float y = 0;
                float z = ShowCaseBehaviour.HalfDepth;
                Gizmos.color = Color.white;
                Vector3 localPosition = new Vector3(x, y, z);

                // Tiles whose centre lies outside ±HalfWidth are not drawn but still advance the
                // position.
                if (x >= -ShowCaseBehaviour.HalfWidth && x <= ShowCaseBehaviour.HalfWidth)
                {
                    Gizmos.matrix = baseMatrix;

                    // Maps the centre to 0..1 across the width, e.g. with Width 10, x of -5 gives
                    // 0, 0 gives 0.5 and 5 gives 1.
                    float percentageredPosition = (x + ShowCaseBehaviour.HalfWidth)/ShowCaseBehaviour.Width;

                    Gizmos.DrawWireCube(localPosition, new Vector3(halfProjectedTileWidth, ShowCaseBehaviour.TileHeight, ShowCaseBehaviour.TileDepth));

                    Point pathPoint = ShowCaseBehaviour.CoordinateProjector.GetPoint(percentageredPosition);

                    Vector3 position = pathPoint.Position;

                    Gizmos.color = Color.red;
                    // Turns the path rotation 90° about Y; the red box uses the unprojected tile
                    // width.
                    Quaternion rotation = pathPoint.Rotation*Quaternion.Euler(new Vector3(0, 90, 0));
                    Gizmos.matrix = baseMatrix*Matrix4x4.TRS(position, rotation, Vector3.one);
                    Gizmos.DrawWireSphere(Vector3.zero, 0.02f);
                    Gizmos.DrawWireCube(Vector3.zero, new Vector3(tileWidth, ShowCaseBehaviour.TileHeight, ShowCaseBehaviour.TileDepth));
                       
                }


                // movement
                currentPositionX += (halfProjectedTileWidth*0.5f + ShowCaseBehaviour.TileDistance);
            }

            // draw border points

            float leftBorderx = (-ShowCaseBehaviour.LeftBorderOffset * ShowCaseBehaviour.Direction) /
                                ShowCaseBehaviour.Width;
            // Border positions are fractions of the width; e.g. Width 10, both offsets 2 and
            // Direction 1 give -0.2 on the left and 1.2 on the right.
            DrawPointOnPath(baseMatrix, leftBorderx, Color.green);

            float rightBorderx = (ShowCaseBehaviour.RightBorderOffset * ShowCaseBehaviour.Direction + ShowCaseBehaviour.Width) /
                                 ShowCaseBehaviour.Width;

            DrawPointOnPath(baseMatrix, rightBorderx, Color.red);
        }

        private void DrawPointOnPath(Matrix4x4 baseMatrix, float pathPerc, Color color)
        {
            // The fraction is compared with Width, not with 1: with Width 10, -0.2 is not drawn
            // and 1.2 is.
            if (pathPerc >= 0f && pathPerc < ShowCaseBehaviour.Width)
            {
                Point pointReward = ShowCaseBehaviour.CoordinateProjector.GetPoint(pathPerc);

                // A null path point draws nothing.
                if (pointReward != null)
                {
                    var p = pointReward.Position;
                    Gizmos.matrix = baseMatrix * Matrix4x4.TRS(p, Quaternion.identity, Vector3.one);

                    Gizmos.color = color;

                    Gizmos.DrawWireSphere(Vector3.zero, 0.4f);
                }
            }
        }

        private void DrawTiles()
        {
            Matrix4x4 baseMatrix = ShowCaseBehaviour.Transformation.localToWorldMatrix;
            Gizmos.matrix = baseMatrix;

            Vector3 centerPosition = ShowCaseBehaviour.Bound.center;

            // draw shoecase borders
            Gizmos.DrawWireCube(centerPosition, ShowCaseBehaviour.Bound.size);

            float currentPositionX = ShowCaseBehaviour.Position * ShowCaseBehaviour.Direction;

            // Each slot's TileWidth multiplies the behaviour's base tile width; otherwise the
            // layout matches DrawDefaultTiles.
            CashManCarouselSlotTile[] slots = ShowCaseBehaviour.ModelData.Slots;

            for (int i = 0; i < slots.Length; i++)
			{
			    CashManCarouselSlotTile slot = slots[i];

			    float tileWidth = ShowCaseBehaviour.TileWidth * slot.TileWidth;

                float halfProjectedTileWidth = ShowCaseBehaviour.GetProjectedValue(tileWidth);

			    currentPositionX += halfProjectedTileWidth*0.5f;

			    float x = currentPositionX;
                float y = 0;
                float z = ShowCaseBehaviour.HalfDepth;
                Gizmos.color = Color.white;
                Vector3 localPosition = new Vector3(x, y, z);

                // As with the placeholders, off-width tiles are skipped but still advance the
                // position.
                if (x >= -ShowCaseBehaviour.HalfWidth && x <= ShowCaseBehaviour.HalfWidth)
                {
                    Gizmos.matrix = baseMatrix;

					float percentageredPosition = (x + ShowCaseBehaviour.HalfWidth)/ShowCaseBehaviour.Width;

                    Gizmos.DrawWireCube(localPosition, new Vector3(halfProjectedTileWidth, ShowCaseBehaviour.TileHeight, ShowCaseBehaviour.TileDepth));

					Point pathPoint = ShowCaseBehaviour.CoordinateProjector.GetPoint(percentageredPosition);

                    Vector3 position = pathPoint.Position;

                    Gizmos.color = Color.red;
                    Quaternion rotation = pathPoint.Rotation*Quaternion.Euler(new Vector3(0, 90, 0));
                    Gizmos.matrix = baseMatrix*Matrix4x4.TRS(position, rotation, Vector3.one);
                    Gizmos.DrawWireSphere(Vector3.zero, 0.02f);
                    Gizmos.DrawWireCube(Vector3.zero, new Vector3(tileWidth, ShowCaseBehaviour.TileHeight, ShowCaseBehaviour.TileDepth));
                       
                }


                // movement
                currentPositionX += (halfProjectedTileWidth*0.5f + ShowCaseBehaviour.TileDistance);
			}

            // draw border points

            float leftBorderX = (-ShowCaseBehaviour.LeftBorderOffset * ShowCaseBehaviour.Direction) /
                   ShowCaseBehaviour.Width;
            DrawPointOnPath(baseMatrix, leftBorderX, Color.green);

            float rightBorderX = (ShowCaseBehaviour.RightBorderOffset * ShowCaseBehaviour.Direction + ShowCaseBehaviour.Width) /
                                 ShowCaseBehaviour.Width;
            DrawPointOnPath(baseMatrix, rightBorderX, Color.red);
        }

    }
}
