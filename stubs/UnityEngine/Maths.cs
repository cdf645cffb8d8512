// Stand-in for Unity's maths types: Vector2, Vector3, Quaternion, Color, Rect, RectOffset and Mathf.
using System;

namespace UnityEngine
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 up => new Vector2(0f, 1f);
        public static Vector2 right => new Vector2(1f, 0f);

        public float this[int _iIndex]
        {
            // Any index other than 0 reads or writes y in this stub. Unity's Vector2 indexer
            // throws IndexOutOfRangeException for any index other than 0 or 1.
            get => _iIndex == 0 ? x : y;
            set
            {
                if (_iIndex == 0) x = value;
                else y = value;
            }
        }

        public float magnitude => MathF.Sqrt(x * x + y * y);

        public void Set(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public void Normalize()
        {
            float fMagnitude = magnitude;
            this = fMagnitude > 1E-05f ? this / fMagnitude : zero;
        }

        public static Vector2 Scale(Vector2 _a, Vector2 _b) => new Vector2(_a.x * _b.x, _a.y * _b.y);

        /// <summary>The angle in degrees from one direction to the other, positive counter-clockwise.</summary>
        public static float SignedAngle(Vector2 _from, Vector2 _to) =>
            MathF.Atan2(_from.x * _to.y - _from.y * _to.x, _from.x * _to.x + _from.y * _to.y) * Mathf.Rad2Deg;

        public static Vector2 operator +(Vector2 _a, Vector2 _b) => new Vector2(_a.x + _b.x, _a.y + _b.y);
        public static Vector2 operator -(Vector2 _a, Vector2 _b) => new Vector2(_a.x - _b.x, _a.y - _b.y);
        public static Vector2 operator *(Vector2 _a, float _f) => new Vector2(_a.x * _f, _a.y * _f);
        public static Vector2 operator *(float _f, Vector2 _a) => _a * _f;
        public static Vector2 operator /(Vector2 _a, float _f) => new Vector2(_a.x / _f, _a.y / _f);
        public static bool operator ==(Vector2 _a, Vector2 _b) => (_a - _b).magnitude < 1E-05f;
        public static bool operator !=(Vector2 _a, Vector2 _b) => !(_a == _b);
        public static implicit operator Vector2(Vector3 _v) => new Vector2(_v.x, _v.y);
        public static implicit operator Vector3(Vector2 _v) => new Vector3(_v.x, _v.y, 0f);

        /// <summary>
        /// Equals and the object overload below use the approximate == operator, so vectors within
        /// 1E-05 of each other count as equal. Unity's Vector2.Equals compares both components
        /// exactly, and only == is approximate there.
        /// </summary>
        public bool Equals(Vector2 _other) => this == _other;
        public override bool Equals(object _other) => _other is Vector2 other && this == other;
        public override int GetHashCode() => HashCode.Combine(x, y);
        /// <summary>
        /// Each component is printed with up to two decimals and trailing zeros are dropped, so (1,
        /// 2.5) prints as "(1, 2.5)". Unity prints a fixed two decimals, as "(1.00, 2.50)".
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float _x, float _y, float _z, float _w)
        {
            x = _x;
            y = _y;
            z = _z;
            w = _w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Rotates about z, then x, then y, in degrees.</summary>
        public static Quaternion Euler(float _x, float _y, float _z) =>
            AngleAxis(_y, 1) * AngleAxis(_x, 0) * AngleAxis(_z, 2);

        public static Quaternion Euler(Vector3 _v3) => Euler(_v3.x, _v3.y, _v3.z);

        private static Quaternion AngleAxis(float _fDegrees, int _iAxis)
        {
            float fHalf = _fDegrees * Mathf.Deg2Rad / 2f;
            float fSin = MathF.Sin(fHalf);
            return new Quaternion(_iAxis == 0 ? fSin : 0f, _iAxis == 1 ? fSin : 0f, _iAxis == 2 ? fSin : 0f, MathF.Cos(fHalf));
        }

        public Vector3 eulerAngles
        {
            get
            {
                float fSinX = Math.Clamp(2f * (w * x - y * z), -1f, 1f);
                float fX = MathF.Asin(fSinX);
                float fY = MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y));
                float fZ = MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z));
                return new Vector3(Degrees(fX), Degrees(fY), Degrees(fZ));
            }
        }

        private static float Degrees(float _fRadians) => (_fRadians * Mathf.Rad2Deg + 360f) % 360f;

        public static Quaternion operator *(Quaternion _a, Quaternion _b) => new Quaternion(
            _a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
            _a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
            _a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
            _a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a = 1f)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color white => new Color(1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f);
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float _x, float _y, float _width, float _height)
        {
            x = _x;
            y = _y;
            width = _width;
            height = _height;
        }

        public Vector2 size => new Vector2(width, height);
    }

    [Serializable]
    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;

        public int horizontal => left + right;
        public int vertical => top + bottom;
    }

    public static class Mathf
    {
        public const float Epsilon = float.Epsilon;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float _f) => Math.Abs(_f);
        public static int Max(int _a, int _b) => Math.Max(_a, _b);
        public static float Clamp(float _f, float _fMin, float _fMax) => Math.Clamp(_f, _fMin, _fMax);
        public static int Clamp(int _i, int _iMin, int _iMax) => _i < _iMin ? _iMin : _i > _iMax ? _iMax : _i;
        public static float Clamp01(float _f) => Math.Clamp(_f, 0f, 1f);
        public static int FloorToInt(float _f) => (int)MathF.Floor(_f);
        public static int CeilToInt(float _f) => (int)MathF.Ceiling(_f);
    }
}
