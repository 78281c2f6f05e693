// Stand-in for UnityEngine.Matrix4x4: a column-vector 4x4 transform matrix (TRS, product, inverse, and
// applying it to points and directions).
using System;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        /// <summary>
        /// This row-and-column indexer is private in this stub. Unity's is public, and Unity also
        /// offers a single-index form.
        /// </summary>
        float this[int _row, int _column]
        {
            get { return Get(_row + _column * 4); }
            set { Put(_row + _column * 4, value); }
        }

        public static Matrix4x4 TRS(Vector3 _position, Quaternion _rotation, Vector3 _scale)
        {
            Vector3 right = _rotation * Vector3.right * _scale.x;
            Vector3 up = _rotation * Vector3.up * _scale.y;
            Vector3 forward = _rotation * Vector3.forward * _scale.z;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = right.x; m.m01 = up.x; m.m02 = forward.x; m.m03 = _position.x;
            m.m10 = right.y; m.m11 = up.y; m.m12 = forward.y; m.m13 = _position.y;
            m.m20 = right.z; m.m21 = up.z; m.m22 = forward.z; m.m23 = _position.z;
            m.m33 = 1f;
            return m;
        }

        public Vector3 MultiplyPoint3x4(Vector3 _point)
        {
            return new Vector3(
                m00 * _point.x + m01 * _point.y + m02 * _point.z + m03,
                m10 * _point.x + m11 * _point.y + m12 * _point.z + m13,
                m20 * _point.x + m21 * _point.y + m22 * _point.z + m23);
        }

        public Vector3 MultiplyVector(Vector3 _vector)
        {
            return new Vector3(
                m00 * _vector.x + m01 * _vector.y + m02 * _vector.z,
                m10 * _vector.x + m11 * _vector.y + m12 * _vector.z,
                m20 * _vector.x + m21 * _vector.y + m22 * _vector.z);
        }

        public static Matrix4x4 operator *(Matrix4x4 _a, Matrix4x4 _b)
        {
            Matrix4x4 r = new Matrix4x4();
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += _a[row, k] * _b[k, col];
                    }
                    r[row, col] = sum;
                }
            }
            return r;
        }

        // General inverse by cofactors; a singular matrix gives the zero matrix.
        public Matrix4x4 inverse
        {
            get
            {
                double[] a = new double[16];
                for (int i = 0; i < 16; i++)
                {
                    a[i] = Get(i);
                }
                double[] inv = new double[16];
                inv[0] = a[5] * a[10] * a[15] - a[5] * a[11] * a[14] - a[9] * a[6] * a[15] + a[9] * a[7] * a[14] + a[13] * a[6] * a[11] - a[13] * a[7] * a[10];
                inv[4] = -a[4] * a[10] * a[15] + a[4] * a[11] * a[14] + a[8] * a[6] * a[15] - a[8] * a[7] * a[14] - a[12] * a[6] * a[11] + a[12] * a[7] * a[10];
                inv[8] = a[4] * a[9] * a[15] - a[4] * a[11] * a[13] - a[8] * a[5] * a[15] + a[8] * a[7] * a[13] + a[12] * a[5] * a[11] - a[12] * a[7] * a[9];
                inv[12] = -a[4] * a[9] * a[14] + a[4] * a[10] * a[13] + a[8] * a[5] * a[14] - a[8] * a[6] * a[13] - a[12] * a[5] * a[10] + a[12] * a[6] * a[9];
                inv[1] = -a[1] * a[10] * a[15] + a[1] * a[11] * a[14] + a[9] * a[2] * a[15] - a[9] * a[3] * a[14] - a[13] * a[2] * a[11] + a[13] * a[3] * a[10];
                inv[5] = a[0] * a[10] * a[15] - a[0] * a[11] * a[14] - a[8] * a[2] * a[15] + a[8] * a[3] * a[14] + a[12] * a[2] * a[11] - a[12] * a[3] * a[10];
                inv[9] = -a[0] * a[9] * a[15] + a[0] * a[11] * a[13] + a[8] * a[1] * a[15] - a[8] * a[3] * a[13] - a[12] * a[1] * a[11] + a[12] * a[3] * a[9];
                inv[13] = a[0] * a[9] * a[14] - a[0] * a[10] * a[13] - a[8] * a[1] * a[14] + a[8] * a[2] * a[13] + a[12] * a[1] * a[10] - a[12] * a[2] * a[9];
                inv[2] = a[1] * a[6] * a[15] - a[1] * a[7] * a[14] - a[5] * a[2] * a[15] + a[5] * a[3] * a[14] + a[13] * a[2] * a[7] - a[13] * a[3] * a[6];
                inv[6] = -a[0] * a[6] * a[15] + a[0] * a[7] * a[14] + a[4] * a[2] * a[15] - a[4] * a[3] * a[14] - a[12] * a[2] * a[7] + a[12] * a[3] * a[6];
                inv[10] = a[0] * a[5] * a[15] - a[0] * a[7] * a[13] - a[4] * a[1] * a[15] + a[4] * a[3] * a[13] + a[12] * a[1] * a[7] - a[12] * a[3] * a[5];
                inv[14] = -a[0] * a[5] * a[14] + a[0] * a[6] * a[13] + a[4] * a[1] * a[14] - a[4] * a[2] * a[13] - a[12] * a[1] * a[6] + a[12] * a[2] * a[5];
                inv[3] = -a[1] * a[6] * a[11] + a[1] * a[7] * a[10] + a[5] * a[2] * a[11] - a[5] * a[3] * a[10] - a[9] * a[2] * a[7] + a[9] * a[3] * a[6];
                inv[7] = a[0] * a[6] * a[11] - a[0] * a[7] * a[10] - a[4] * a[2] * a[11] + a[4] * a[3] * a[10] + a[8] * a[2] * a[7] - a[8] * a[3] * a[6];
                inv[11] = -a[0] * a[5] * a[11] + a[0] * a[7] * a[9] + a[4] * a[1] * a[11] - a[4] * a[3] * a[9] - a[8] * a[1] * a[7] + a[8] * a[3] * a[5];
                inv[15] = a[0] * a[5] * a[10] - a[0] * a[6] * a[9] - a[4] * a[1] * a[10] + a[4] * a[2] * a[9] + a[8] * a[1] * a[6] - a[8] * a[2] * a[5];
                double det = a[0] * inv[0] + a[1] * inv[4] + a[2] * inv[8] + a[3] * inv[12];
                Matrix4x4 r = new Matrix4x4();
                if (Math.Abs(det) < 1e-20)
                {
                    return r;
                }
                for (int i = 0; i < 16; i++)
                {
                    r.Put(i, (float)(inv[i] / det));
                }
                return r;
            }
        }

        // Index in column-major order: row + column * 4.
        float Get(int _index)
        {
            switch (_index)
            {
                case 0: return m00;
                case 1: return m10;
                case 2: return m20;
                case 3: return m30;
                case 4: return m01;
                case 5: return m11;
                case 6: return m21;
                case 7: return m31;
                case 8: return m02;
                case 9: return m12;
                case 10: return m22;
                case 11: return m32;
                case 12: return m03;
                case 13: return m13;
                case 14: return m23;
                case 15: return m33;
                default: throw new IndexOutOfRangeException("Invalid matrix index!");
            }
        }

        void Put(int _index, float _value)
        {
            switch (_index)
            {
                case 0: m00 = _value; break;
                case 1: m10 = _value; break;
                case 2: m20 = _value; break;
                case 3: m30 = _value; break;
                case 4: m01 = _value; break;
                case 5: m11 = _value; break;
                case 6: m21 = _value; break;
                case 7: m31 = _value; break;
                case 8: m02 = _value; break;
                case 9: m12 = _value; break;
                case 10: m22 = _value; break;
                case 11: m32 = _value; break;
                case 12: m03 = _value; break;
                case 13: m13 = _value; break;
                case 14: m23 = _value; break;
                case 15: m33 = _value; break;
                default: throw new IndexOutOfRangeException("Invalid matrix index!");
            }
        }
    }
}
