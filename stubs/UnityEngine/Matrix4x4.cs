// Stand-in for UnityEngine.Matrix4x4 (Unity engine): a 4x4 transform matrix with real arithmetic.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Fields are declared row by row here, while Unity declares them column by column (m00, m10,
    /// m20, m30, m01, ...), so the memory layout and serialized field order differ from Unity's.
    /// </summary>
    [Serializable]
    public struct Matrix4x4
    {
        // Row-major: m<row><column>.
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Vector3 ax = q * new Vector3(s.x, 0f, 0f);
            Vector3 ay = q * new Vector3(0f, s.y, 0f);
            Vector3 az = q * new Vector3(0f, 0f, s.z);
            Matrix4x4 m = new Matrix4x4();
            m.m00 = ax.x; m.m01 = ay.x; m.m02 = az.x; m.m03 = pos.x;
            m.m10 = ax.y; m.m11 = ay.y; m.m12 = az.y; m.m13 = pos.y;
            m.m20 = ax.z; m.m21 = ay.z; m.m22 = az.z; m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        public Matrix4x4 inverse
        {
            get
            {
                // Gauss-Jordan elimination; a singular matrix gives the zero matrix, as Unity's does.
                float[,] a = new float[4, 8];
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        a[i, j] = Get(i, j);
                    }
                    a[i, i + 4] = 1f;
                }
                for (int column = 0; column < 4; column++)
                {
                    int pivot = column;
                    for (int row = column + 1; row < 4; row++)
                    {
                        if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
                        {
                            pivot = row;
                        }
                    }
                    if (Math.Abs(a[pivot, column]) < 1E-12f)
                    {
                        return new Matrix4x4();
                    }
                    for (int j = 0; j < 8; j++)
                    {
                        float swap = a[column, j];
                        a[column, j] = a[pivot, j];
                        a[pivot, j] = swap;
                    }
                    float scale = a[column, column];
                    for (int j = 0; j < 8; j++)
                    {
                        a[column, j] /= scale;
                    }
                    for (int row = 0; row < 4; row++)
                    {
                        if (row != column)
                        {
                            float factor = a[row, column];
                            for (int j = 0; j < 8; j++)
                            {
                                a[row, j] -= factor * a[column, j];
                            }
                        }
                    }
                }
                Matrix4x4 result = new Matrix4x4();
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        result.Set(i, j, a[i, j + 4]);
                    }
                }
                return result;
            }
        }

        public Vector3 MultiplyPoint(Vector3 p)
        {
            Vector3 r = MultiplyPoint3x4(p);
            float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
            // When w is 0, this stub returns the point unscaled, while Unity divides by w
            // regardless and gives infinite or NaN components.
            return w == 0f ? r : r / w;
        }

        /// <summary>
        /// This method is internal here but public in Unity.
        /// </summary>
        internal Vector3 MultiplyPoint3x4(Vector3 p)
        {
            return new Vector3(
                m00 * p.x + m01 * p.y + m02 * p.z + m03,
                m10 * p.x + m11 * p.y + m12 * p.z + m13,
                m20 * p.x + m21 * p.y + m22 * p.z + m23);
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += a.Get(i, k) * b.Get(k, j);
                    }
                    r.Set(i, j, sum);
                }
            }
            return r;
        }

        private float Get(int row, int column)
        {
            switch (row * 4 + column)
            {
                case 0: return m00;
                case 1: return m01;
                case 2: return m02;
                case 3: return m03;
                case 4: return m10;
                case 5: return m11;
                case 6: return m12;
                case 7: return m13;
                case 8: return m20;
                case 9: return m21;
                case 10: return m22;
                case 11: return m23;
                case 12: return m30;
                case 13: return m31;
                case 14: return m32;
                default: return m33;
            }
        }

        private void Set(int row, int column, float value)
        {
            switch (row * 4 + column)
            {
                case 0: m00 = value; break;
                case 1: m01 = value; break;
                case 2: m02 = value; break;
                case 3: m03 = value; break;
                case 4: m10 = value; break;
                case 5: m11 = value; break;
                case 6: m12 = value; break;
                case 7: m13 = value; break;
                case 8: m20 = value; break;
                case 9: m21 = value; break;
                case 10: m22 = value; break;
                case 11: m23 = value; break;
                case 12: m30 = value; break;
                case 13: m31 = value; break;
                case 14: m32 = value; break;
                default: m33 = value; break;
            }
        }
    }
}
