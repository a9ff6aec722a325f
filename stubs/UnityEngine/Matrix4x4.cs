// Stand-in for the matrix part of Unity's engine API (Matrix4x4), written for this project.
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public struct Matrix4x4
    {
        internal float m00, m10, m20, m30;
        internal float m01, m11, m21, m31;
        internal float m02, m12, m22, m32;
        internal float m03, m13, m23, m33;

        public float this[int row, int column]
        {
            get
            {
                if ((uint)row > 3 || (uint)column > 3) throw new IndexOutOfRangeException("Invalid matrix index!");
                return this[row + column * 4];
            }
            set
            {
                if ((uint)row > 3 || (uint)column > 3) throw new IndexOutOfRangeException("Invalid matrix index!");
                this[row + column * 4] = value;
            }
        }

        // Column-major index: row + column * 4.
        internal float this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
                    case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
                    case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
                    case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
            set
            {
                switch (index)
                {
                    case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
                    case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
                    case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
                    case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
                    default: throw new IndexOutOfRangeException("Invalid matrix index!");
                }
            }
        }

        internal static Matrix4x4 zero => new Matrix4x4();

        private double[] ToRowMajor()
        {
            double[] a = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    a[r * 4 + c] = this[r + c * 4];
            return a;
        }

        private static Matrix4x4 FromRowMajor(double[] a)
        {
            Matrix4x4 m = new Matrix4x4();
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    m[r + c * 4] = (float)a[r * 4 + c];
            return m;
        }

        /// <summary>
        /// The product is summed in double precision and only rounded to float at the end, so
        /// results can differ in the last bits from Unity, whose Matrix4x4 multiplication works in
        /// float throughout.
        /// </summary>
        internal static Matrix4x4 Multiply(Matrix4x4 lhs, Matrix4x4 rhs)
        {
            double[] a = lhs.ToRowMajor(), b = rhs.ToRowMajor(), o = new double[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                {
                    double s = 0;
                    for (int k = 0; k < 4; k++) s += a[r * 4 + k] * b[k * 4 + c];
                    o[r * 4 + c] = s;
                }
            return FromRowMajor(o);
        }

        internal Matrix4x4 inverse
        {
            get
            {
                Cofactors(ToRowMajor(), out double det, out double[] adj);
                if (det == 0 || double.IsNaN(det)) return zero;
                for (int i = 0; i < 16; i++) adj[i] /= det;
                return FromRowMajor(adj);
            }
        }

        private static void Cofactors(double[] a, out double det, out double[] adj)
        {
            double a00 = a[0], a01 = a[1], a02 = a[2], a03 = a[3];
            double a10 = a[4], a11 = a[5], a12 = a[6], a13 = a[7];
            double a20 = a[8], a21 = a[9], a22 = a[10], a23 = a[11];
            double a30 = a[12], a31 = a[13], a32 = a[14], a33 = a[15];
            double s0 = a00 * a11 - a10 * a01, s1 = a00 * a12 - a10 * a02, s2 = a00 * a13 - a10 * a03;
            double s3 = a01 * a12 - a11 * a02, s4 = a01 * a13 - a11 * a03, s5 = a02 * a13 - a12 * a03;
            double c5 = a22 * a33 - a32 * a23, c4 = a21 * a33 - a31 * a23, c3 = a21 * a32 - a31 * a22;
            double c2 = a20 * a33 - a30 * a23, c1 = a20 * a32 - a30 * a22, c0 = a20 * a31 - a30 * a21;
            det = s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0;
            adj = new double[]
            {
                a11 * c5 - a12 * c4 + a13 * c3, -a01 * c5 + a02 * c4 - a03 * c3, a31 * s5 - a32 * s4 + a33 * s3, -a21 * s5 + a22 * s4 - a23 * s3,
                -a10 * c5 + a12 * c2 - a13 * c1, a00 * c5 - a02 * c2 + a03 * c1, -a30 * s5 + a32 * s2 - a33 * s1, a20 * s5 - a22 * s2 + a23 * s1,
                a10 * c4 - a11 * c2 + a13 * c0, -a00 * c4 + a01 * c2 - a03 * c0, a30 * s4 - a31 * s2 + a33 * s0, -a20 * s4 + a21 * s2 - a23 * s0,
                -a10 * c3 + a11 * c1 - a12 * c0, a00 * c3 - a01 * c1 + a02 * c0, -a30 * s3 + a31 * s1 - a32 * s0, a20 * s3 - a21 * s1 + a22 * s0,
            };
        }

        internal static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            Quaternion n = Quaternion.Normalize(q);
            double x = n.x, y = n.y, z = n.z, w = n.w;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (float)((1 - 2 * (y * y + z * z)) * s.x);
            m.m10 = (float)(2 * (x * y + w * z) * s.x);
            m.m20 = (float)(2 * (x * z - w * y) * s.x);
            m.m01 = (float)(2 * (x * y - w * z) * s.y);
            m.m11 = (float)((1 - 2 * (x * x + z * z)) * s.y);
            m.m21 = (float)(2 * (y * z + w * x) * s.y);
            m.m02 = (float)(2 * (x * z + w * y) * s.z);
            m.m12 = (float)(2 * (y * z - w * x) * s.z);
            m.m22 = (float)((1 - 2 * (x * x + y * y)) * s.z);
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int r = 0; r < 4; r++)
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n",
                    this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
            return sb.ToString();
        }
    }
}
