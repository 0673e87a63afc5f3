// Stand-in for the Unity engine's physics queries. No physics world is stepped: nothing falls or
// bounces, and the engine's collision messages are not sent (the example or a test sends them).
// Gravity is kept for the scripts that read it. The queries the scripts ask (Raycast, SphereCast,
// BoxCast, CheckBox) are answered for real against the box and sphere colliders of the active
// objects, by their transforms, layers and the layer mask; as in the engine, a cast does not report
// a collider it starts inside.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

  public struct RaycastHit {
    public Vector3 point { get; set; }
    public Vector3 normal { get; set; }
    public float distance { get; set; }
    public Collider collider { get; set; }
    public Transform transform => collider?.transform;
    public Rigidbody rigidbody => collider?.attachedRigidbody;
  }

  public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

  public static class Physics {
    public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
    public const int DefaultRaycastLayers = -5;

    // A collider as a shape in the world: an oriented box, or a sphere (half extents all = radius).
    struct Shape {
      public Vector3 center, half; public Quaternion rot; public bool sphere;
      public Vector3 Local(Vector3 p) => Quaternion.Inverse(rot) * (p - center);
      public Vector3 Closest(Vector3 p) {
        if (sphere) { Vector3 d = p - center; return d.magnitude <= half.x ? p : center + d.normalized * half.x; }
        Vector3 l = Local(p);
        return center + rot * new Vector3(Mathf.Clamp(l.x, -half.x, half.x), Mathf.Clamp(l.y, -half.y, half.y), Mathf.Clamp(l.z, -half.z, half.z));
      }
    }

    static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));

    static IEnumerable<(Collider c, Shape s)> Colliders(int layerMask, QueryTriggerInteraction q) {
      foreach (var go in Engine.AllActive()) {
        if ((layerMask & (1 << go.layer)) == 0) continue;
        foreach (var col in go.GetComponents<Collider>()) {
          if (!col.enabled || col.isTrigger && q == QueryTriggerInteraction.Ignore) continue;
          Transform t = col.transform;
          Vector3 scale = Abs(t.lossyScale);
          if (col is BoxCollider b)
            yield return (col, new Shape { center = t.TransformPoint(b.center), rot = t.rotation, half = Vector3.Scale(Abs(b.size), scale) * 0.5f });
          else if (col is SphereCollider s) {
            float r = Math.Abs(s.radius) * Math.Max(scale.x, Math.Max(scale.y, scale.z));
            yield return (col, new Shape { center = t.TransformPoint(s.center), rot = t.rotation, half = new Vector3(r, r, r), sphere = true });
          }
        }
      }
    }

    // Ray against one shape: the distance along the ray where it enters, or -1.
    static float RayEnter(Shape s, Vector3 origin, Vector3 dir) {
      if (s.sphere) {
        Vector3 m = origin - s.center;
        float b = Vector3.Dot(m, dir), c = Vector3.Dot(m, m) - s.half.x * s.half.x;
        if (c <= 0f) return -1f;
        float disc = b * b - c;
        return b > 0f || disc < 0f ? -1f : -b - (float)Math.Sqrt(disc);
      }
      Vector3 o = s.Local(origin), d = Quaternion.Inverse(s.rot) * dir;
      float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
      for (int i = 0; i < 3; i++) {
        if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < -s.half[i] || o[i] > s.half[i]) return -1f; continue; }
        float t1 = (-s.half[i] - o[i]) / d[i], t2 = (s.half[i] - o[i]) / d[i];
        tmin = Math.Max(tmin, Math.Min(t1, t2)); tmax = Math.Min(tmax, Math.Max(t1, t2));
      }
      return tmin > tmax || tmin < 0f ? -1f : tmin;
    }

    static bool Overlaps(Shape a, Shape b) {
      if (a.sphere && b.sphere) return (a.center - b.center).magnitude <= a.half.x + b.half.x;
      if (a.sphere || b.sphere) {
        Shape box = a.sphere ? b : a, ball = a.sphere ? a : b;
        return (box.Closest(ball.center) - ball.center).magnitude <= ball.half.x;
      }
      // Separating axes of two oriented boxes: their 3 + 3 face normals and the 9 cross products.
      var axes = new List<Vector3>();
      Vector3[] ua = { a.rot * Vector3.right, a.rot * Vector3.up, a.rot * Vector3.forward };
      Vector3[] ub = { b.rot * Vector3.right, b.rot * Vector3.up, b.rot * Vector3.forward };
      axes.AddRange(ua); axes.AddRange(ub);
      foreach (var x in ua) foreach (var y in ub) { var c = Vector3.Cross(x, y); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
      Vector3 between = b.center - a.center;
      foreach (var axis in axes) {
        float ra = 0f, rb = 0f;
        for (int i = 0; i < 3; i++) { ra += a.half[i] * Math.Abs(Vector3.Dot(ua[i], axis)); rb += b.half[i] * Math.Abs(Vector3.Dot(ub[i], axis)); }
        if (Math.Abs(Vector3.Dot(between, axis)) > ra + rb) return false;
      }
      return true;
    }

    // Sweeps a shape along dir: the first distance at which it touches a collider it did not touch
    // at the start (in steps of a quarter of its smallest half extent, then refined).
    static bool Sweep(Shape shape, Vector3 dir, float maxDistance, int layerMask, QueryTriggerInteraction q, out RaycastHit hit) {
      hit = default;
      dir = dir.normalized;
      float best = float.PositiveInfinity;
      float step = Math.Max(Math.Min(shape.half.x, Math.Min(shape.half.y, shape.half.z)) * 0.5f, 1e-3f);
      // An infinite maxDistance is cut to 1000 units in this stub, so a sweep misses anything
      // farther away; Unity applies no such cap.
      float limit = float.IsInfinity(maxDistance) ? 1000f : maxDistance;
      foreach (var (col, s) in Colliders(layerMask, q)) {
        Shape at = shape;
        if (Overlaps(at, s)) continue;
        float prev = 0f;
        for (float t = Math.Min(step, limit); ; t = Math.Min(t + step, limit)) {
          if (t >= best) break;
          at.center = shape.center + dir * t;
          if (Overlaps(at, s)) {
            float lo = prev, hi = t;
            for (int i = 0; i < 12; i++) { float mid = (lo + hi) * 0.5f; at.center = shape.center + dir * mid; if (Overlaps(at, s)) hi = mid; else lo = mid; }
            best = hi;
            at.center = shape.center + dir * hi;
            Vector3 point = s.Closest(at.center);
            hit = new RaycastHit { collider = col, distance = hi, point = point, normal = (at.center - point).sqrMagnitude > 1e-10f ? (at.center - point).normalized : -dir };
            break;
          }
          prev = t;
          if (t >= limit) break;
        }
      }
      return hit.collider != null;
    }

    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
      Raycast(origin, direction, out _, maxDistance, layerMask, q);
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
      Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask, q);
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
      hit = default;
      Vector3 dir = direction.normalized;
      float best = maxDistance;
      foreach (var (col, s) in Colliders(layerMask, q)) {
        float t = RayEnter(s, origin, dir);
        if (t < 0f || t > best) continue;
        best = t;
        Vector3 point = origin + dir * t;
        Vector3 n = s.sphere ? (point - s.center).normalized : FaceNormal(s, point);
        hit = new RaycastHit { collider = col, distance = t, point = point, normal = n };
      }
      return hit.collider != null;
    }
    static Vector3 FaceNormal(Shape s, Vector3 point) {
      Vector3 l = s.Local(point);
      int axis = 0; float most = -1f;
      for (int i = 0; i < 3; i++) { float r = s.half[i] > 0f ? Math.Abs(l[i]) / s.half[i] : 0f; if (r > most) { most = r; axis = i; } }
      Vector3 n = Vector3.zero; n[axis] = Math.Sign(l[axis]);
      return s.rot * n;
    }

    public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
      Sweep(new Shape { center = origin, half = new Vector3(radius, radius, radius), rot = Quaternion.identity, sphere = true }, direction, maxDistance, layerMask, q, out hit);
    public static bool SphereCast(Ray ray, float radius, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
      SphereCast(ray.origin, radius, ray.direction, out hit, maxDistance, layerMask);
    public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hit) =>
      BoxCast(center, halfExtents, direction, out hit, Quaternion.identity);
    public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, out RaycastHit hit, Quaternion orientation, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) =>
      Sweep(new Shape { center = center, half = Abs(halfExtents), rot = orientation }, direction, maxDistance, layerMask, q, out hit);
    public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layermask = DefaultRaycastLayers, QueryTriggerInteraction q = QueryTriggerInteraction.UseGlobal) {
      var box = new Shape { center = center, half = Abs(halfExtents), rot = orientation.w == 0f && orientation.x == 0f && orientation.y == 0f && orientation.z == 0f ? Quaternion.identity : orientation };
      return Colliders(layermask, q).Any(x => Overlaps(box, x.s));
    }
    public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
      Colliders(layerMask, QueryTriggerInteraction.UseGlobal).Any(x => Overlaps(new Shape { center = position, half = new Vector3(radius, radius, radius), sphere = true, rot = Quaternion.identity }, x.s));
    /// <summary>
    /// The body is empty in this stub, so the call has no effect. In Unity it stops the simulation
    /// from generating collisions between the two colliders, though raycasts still hit them.
    /// </summary>
    public static void IgnoreCollision(Collider a, Collider b, bool ignore = true) { }
  }
}
