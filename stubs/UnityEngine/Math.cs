// Stand-in for the Unity engine's value types and maths (Vector2/3/4, Quaternion, Matrix4x4, Mathf,
// Color/Color32, Rect, Ray, LayerMask, AnimationCurve): the parts the game's scripts compute with,
// worked out for real with Unity's conventions (left-handed, degrees, Z-X-Y Euler order).
using System;

namespace UnityEngine {

  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public static Vector2 one => new Vector2(1, 1);
    public static Vector2 up => new Vector2(0, 1);
    public static Vector2 right => new Vector2(1, 0);
    public float magnitude => (float)Math.Sqrt(x * x + y * y);
    public float sqrMagnitude => x * x + y * y;
    public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public float this[int i] { get => i == 0 ? x : y; set { if (i == 0) x = value; else y = value; } }
    public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static float Angle(Vector2 a, Vector2 b) {
      float d = (float)Math.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
      return d < 1e-15f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(a, b) / d, -1f, 1f)) * Mathf.Rad2Deg;
    }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
    public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
    public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
    public static bool operator ==(Vector2 a, Vector2 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
    public override int GetHashCode() => HashCode.Combine(x, y);
    public override string ToString() => $"({x:F1}, {y:F1})";
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 left => new Vector3(-1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 back => new Vector3(0, 0, -1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public float sqrMagnitude => x * x + y * y + z * z;
    public Vector3 normalized => Normalize(this);
    public float this[int i] {
      get => i == 0 ? x : i == 1 ? y : z;
      set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
    }
    public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public void Normalize() { this = Normalize(this); }
    public void Scale(Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }
    public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
    public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
    /// <summary>
    /// Slerp here is a straight Lerp with t clamped to 0..1, so the result cuts across rather than
    /// turning through the angle between the vectors. Unity's Vector3.Slerp instead interpolates
    /// the direction by angle and the length linearly.
    /// </summary>
    public static Vector3 Slerp(Vector3 a, Vector3 b, float t) => Lerp(a, b, t);
    public static Vector3 MoveTowards(Vector3 cur, Vector3 target, float maxDelta) {
      Vector3 d = target - cur; float m = d.magnitude;
      return m <= maxDelta || m < 1e-6f ? target : cur + d / m * maxDelta;
    }
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    public static Vector3 ClampMagnitude(Vector3 v, float max) => v.sqrMagnitude > max * max ? v.normalized * max : v;
    public static Vector3 Project(Vector3 v, Vector3 n) { float s = Dot(n, n); return s < 1e-15f ? zero : n * (Dot(v, n) / s); }
    public static Vector3 Reflect(Vector3 dir, Vector3 n) => dir - 2f * Dot(n, dir) * n;
    public static float Angle(Vector3 a, Vector3 b) {
      float d = (float)Math.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
      return d < 1e-15f ? 0f : (float)Math.Acos(Mathf.Clamp(Dot(a, b) / d, -1f, 1f)) * Mathf.Rad2Deg;
    }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
  }

  public struct Vector4 {
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Vector4 zero => new Vector4(0, 0, 0, 0);
    public static Vector4 one => new Vector4(1, 1, 1, 1);
    public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
    public static implicit operator Vector3(Vector4 v) => new Vector3(v.x, v.y, v.z);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      axis = axis.normalized;
      float h = angle * Mathf.Deg2Rad * 0.5f, s = (float)Math.Sin(h);
      return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(h));
    }
    // Unity turns about Z first, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public Vector3 eulerAngles {
      get {
        // Inverse of Euler(): rotation matrix R = Ry * Rx * Rz.
        float sx = 2f * (w * x - y * z);
        sx = Mathf.Clamp(sx, -1f, 1f);
        float ex = (float)Math.Asin(sx), ey, ez;
        if (Math.Abs(sx) < 0.9999f) {
          ey = (float)Math.Atan2(2f * (x * z + w * y), 1f - 2f * (x * x + y * y));
          ez = (float)Math.Atan2(2f * (x * y + w * z), 1f - 2f * (x * x + z * z));
        }
        else {
          ey = (float)Math.Atan2(-2f * (x * z - w * y), 1f - 2f * (y * y + z * z));
          ez = 0f;
        }
        return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
      }
      set { this = Euler(value); }
    }
    static float Wrap(float a) { a %= 360f; if (a < 0f) a += 360f; if (a > 359.9995f) a = 0f; return a; }

    public static Quaternion Inverse(Quaternion q) {
      float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
      return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }
    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static float Angle(Quaternion a, Quaternion b) {
      float d = Math.Min(Math.Abs(Dot(a, b)), 1f);
      return d > 0.999999f ? 0f : (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
    }
    static Quaternion Norm(Quaternion q) {
      float n = (float)Math.Sqrt(Dot(q, q));
      return n < 1e-6f ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
    public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t) {
      if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      return Norm(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
    }
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      float d = Dot(a, b);
      if (d < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
      if (d > 0.9995f) return LerpUnclamped(a, b, t);
      float th = (float)Math.Acos(d), s = (float)Math.Sin(th);
      float wa = (float)Math.Sin((1f - t) * th) / s, wb = (float)Math.Sin(t * th) / s;
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }
    public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegrees) {
      float angle = Angle(from, to);
      // Slerp clamps t to 0..1, so a negative maxDegrees leaves the rotation at from in this stub.
      // Unity unclamps here: its RotateTowards uses SlerpUnclamped and turns away from to when
      // maxDegrees is negative.
      return angle == 0f ? to : Slerp(from, to, Math.Min(1f, maxDegrees / angle));
    }
    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
      forward = forward.normalized;
      if (forward.sqrMagnitude < 1e-10f) return identity;
      Vector3 right = Vector3.Cross(up, forward).normalized;
      if (right.sqrMagnitude < 1e-10f) right = Vector3.right;
      up = Vector3.Cross(forward, right);
      float m00 = right.x, m01 = up.x, m02 = forward.x;
      float m10 = right.y, m11 = up.y, m12 = forward.y;
      float m20 = right.z, m21 = up.z, m22 = forward.z;
      float tr = m00 + m11 + m22;
      Quaternion q;
      if (tr > 0f) {
        float s = (float)Math.Sqrt(tr + 1f) * 2f;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      }
      else if (m00 > m11 && m00 > m22) {
        float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
        q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      }
      else if (m11 > m22) {
        float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
        q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      }
      else {
        float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
      }
      return Norm(q);
    }
    public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
      Vector3 axis = Vector3.Cross(from, to);
      float angle = Vector3.Angle(from, to);
      if (axis.sqrMagnitude < 1e-10f) axis = Math.Abs(from.x) < 0.9f ? Vector3.Cross(from, Vector3.right) : Vector3.Cross(from, Vector3.up);
      return angle < 1e-5f ? identity : AngleAxis(angle, axis);
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v) {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = 2f * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }
    public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
  }

  public struct Matrix4x4 {
    // Row-major 4x4; only translation/rotation/scale as TRS builds them.
    float[] m;
    public static Matrix4x4 identity => TRS(Vector3.zero, Quaternion.identity, Vector3.one);
    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
      Vector3 r = q * new Vector3(s.x, 0, 0), u = q * new Vector3(0, s.y, 0), f = q * new Vector3(0, 0, s.z);
      return new Matrix4x4 { m = new float[] { r.x, u.x, f.x, pos.x, r.y, u.y, f.y, pos.y, r.z, u.z, f.z, pos.z, 0, 0, 0, 1 } };
    }
    /// <summary>
    /// This uses only the top three rows and skips the divide by w that Unity's MultiplyPoint does.
    /// The result is the same for matrices built by TRS or identity, whose bottom row is 0, 0, 0,
    /// 1. A default Matrix4x4 has a null array here and throws, where Unity's default is an
    /// all-zero matrix.
    /// </summary>
    public Vector3 MultiplyPoint(Vector3 p) => new Vector3(
      m[0] * p.x + m[1] * p.y + m[2] * p.z + m[3],
      m[4] * p.x + m[5] * p.y + m[6] * p.z + m[7],
      m[8] * p.x + m[9] * p.y + m[10] * p.z + m[11]);
  }

  public static class Mathf {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public const float Infinity = float.PositiveInfinity;
    public const float NegativeInfinity = float.NegativeInfinity;
    public const float Epsilon = float.Epsilon;
    public static float Abs(float f) => Math.Abs(f);
    public static int Abs(int i) => Math.Abs(i);
    public static float Sign(float f) => f >= 0f ? 1f : -1f;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0f, 1f);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    /// <summary>
    /// An empty array throws IndexOutOfRangeException on v[0] here, in this overload and in the
    /// other params overloads of Min and Max below. Unity returns 0 for an empty array.
    /// </summary>
    public static float Min(params float[] v) { float r = v[0]; foreach (var f in v) r = Math.Min(r, f); return r; }
    public static int Min(params int[] v) { int r = v[0]; foreach (var f in v) r = Math.Min(r, f); return r; }
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Max(params float[] v) { float r = v[0]; foreach (var f in v) r = Math.Max(r, f); return r; }
    public static int Max(params int[] v) { int r = v[0]; foreach (var f in v) r = Math.Max(r, f); return r; }
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float LerpUnclamped(float a, float b, float t) => a + (b - a) * t;
    public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0f;
    public static float Repeat(float t, float length) => Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
    public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Math.Abs(t - length); }
    public static float DeltaAngle(float current, float target) { float d = Repeat(target - current, 360f); if (d > 180f) d -= 360f; return d; }
    public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Clamp01(t);
    public static float MoveTowards(float cur, float target, float maxDelta) =>
      Math.Abs(target - cur) <= maxDelta ? target : cur + Sign(target - cur) * maxDelta;
    public static float SmoothStep(float from, float to, float t) { t = Clamp01(t); t = -2f * t * t * t + 3f * t * t; return to * t + from * (1f - t); }
    public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), 1.1e-44f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Cos(float f) => (float)Math.Cos(f);
    public static float Tan(float f) => (float)Math.Tan(f);
    public static float Asin(float f) => (float)Math.Asin(f);
    public static float Acos(float f) => (float)Math.Acos(f);
    public static float Atan(float f) => (float)Math.Atan(f);
    public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
    public static float Exp(float f) => (float)Math.Exp(f);
    public static float Log(float f) => (float)Math.Log(f);
    public static float Log10(float f) => (float)Math.Log10(f);
    public static float Floor(float f) => (float)Math.Floor(f);
    public static float Ceil(float f) => (float)Math.Ceiling(f);
    public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    public static Color white => new Color(1, 1, 1, 1);
    public static Color black => new Color(0, 0, 0, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color blue => new Color(0, 0, 1, 1);
    public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
    public static Color cyan => new Color(0, 1, 1, 1);
    public static Color magenta => new Color(1, 0, 1, 1);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);
    public static Color grey => gray;
    public static Color clear => new Color(0, 0, 0, 0);
    public static Color Lerp(Color a, Color b, float t) {
      t = Mathf.Clamp01(t);
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
    public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
    public static Color operator *(Color a, float f) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
    public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
    public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
    /// <summary>
    /// Equality here needs all four channels to match exactly. Unity compares Colors as Vector4
    /// values with a small tolerance, so near-equal colours count as equal there but not in this
    /// stub.
    /// </summary>
    public static bool operator ==(Color a, Color b) => a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;
    public static bool operator !=(Color a, Color b) => !(a == b);
    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
    public override bool Equals(object o) => o is Color c && this == c;
    public override int GetHashCode() => HashCode.Combine(r, g, b, a);
    public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
  }

  public struct Color32 {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
    public static implicit operator Color32(Color c) => new Color32(B(c.r), B(c.g), B(c.b), B(c.a));
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMin => x;
    public float yMin => y;
    public float xMax => x + width;
    public float yMax => y + height;
    public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
    public Vector2 size => new Vector2(width, height);
    public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
  }

  public struct Ray {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    public Vector3 GetPoint(float d) => origin + direction * d;
  }

  public struct LayerMask {
    public int value;
    public static implicit operator int(LayerMask m) => m.value;
    public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    // Layer names are set in the editor's project settings, which are not here: past the built-in
    // ones, each new name asked for takes the next free layer, and keeps it.
    static readonly System.Collections.Generic.List<string> Names =
      new System.Collections.Generic.List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
    public static int NameToLayer(string name) {
      if (string.IsNullOrEmpty(name)) return -1;
      if (!Names.Contains(name)) { if (Names.Count >= 32) return -1; Names.Add(name); }
      return Names.IndexOf(name);
    }
    public static string LayerToName(int layer) => layer >= 0 && layer < Names.Count ? Names[layer] : "";
    public static int GetMask(params string[] names) { int m = 0; foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
  }

  public struct Keyframe {
    public float time, value, inTangent, outTangent;
    public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0f; }
    public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
  }

  [Serializable]
  public class AnimationCurve {
    public Keyframe[] keys;
    public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
    public int length => keys.Length;
    public static AnimationCurve Linear(float ts, float vs, float te, float ve) {
      float t = (ve - vs) / (te - ts);
      return new AnimationCurve(new Keyframe(ts, vs, 0, t), new Keyframe(te, ve, t, 0));
    }
    public static AnimationCurve EaseInOut(float ts, float vs, float te, float ve) =>
      new AnimationCurve(new Keyframe(ts, vs), new Keyframe(te, ve));
    // Hermite interpolation between the keys around t, clamped at both ends.
    public float Evaluate(float t) {
      if (keys.Length == 0) return 0f;
      if (t <= keys[0].time) return keys[0].value;
      for (int i = 0; i < keys.Length - 1; i++) {
        Keyframe a = keys[i], b = keys[i + 1];
        if (t > b.time) continue;
        float dt = b.time - a.time, s = dt > 0f ? (t - a.time) / dt : 0f;
        float s2 = s * s, s3 = s2 * s;
        return (2 * s3 - 3 * s2 + 1) * a.value + (s3 - 2 * s2 + s) * dt * a.outTangent
             + (-2 * s3 + 3 * s2) * b.value + (s3 - s2) * dt * b.inTangent;
      }
      return keys[keys.Length - 1].value;
    }
  }
}
