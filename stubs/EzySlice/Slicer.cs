// Working replacement for the EzySlice package: splits a mesh's triangles by a plane, closes each
// part with a cap, and makes the two hull objects (mesh, the original's materials plus the cap
// material, a collider and a rigidbody). Uses the project's own SideOfPlane.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace EzySlice
{
    public struct Plane
    {
        public Vector3 normal;
        public float dist;

        public void Compute(Vector3 point, Vector3 planeNormal)
        {
            normal = planeNormal.normalized;
            dist = Vector3.Dot(normal, point);
        }

        public float Distance(Vector3 p) => Vector3.Dot(normal, p) - dist;

        public SideOfPlane SideOf(Vector3 p)
        {
            float d = Distance(p);
            return d > 1e-5f ? SideOfPlane.UP : d < -1e-5f ? SideOfPlane.DOWN : SideOfPlane.ON;
        }
    }

    public class SlicedHull
    {
        public Mesh upperHull, lowerHull;

        public GameObject CreateUpperHull(GameObject original, Material crossSectionMat) => Create(original, upperHull, crossSectionMat, "Upper_Hull");
        public GameObject CreateLowerHull(GameObject original, Material crossSectionMat) => Create(original, lowerHull, crossSectionMat, "Lower_Hull");

        static GameObject Create(GameObject original, Mesh mesh, Material cap, string name)
        {
            var go = new GameObject(name);
            go.transform.position = original.transform.position;
            go.transform.rotation = original.transform.rotation;
            go.transform.localScale = original.transform.lossyScale;
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            var materials = original.GetComponent<Renderer>()?.sharedMaterials ?? new Material[0];
            go.AddComponent<MeshRenderer>().sharedMaterials = materials.Append(cap).ToArray();
            // The collider and rigidbody come with each hull here; EzySlice's hull creation gives
            // only the mesh and renderer, and callers add physics themselves.
            go.AddComponent<MeshCollider>().convex = true;
            go.AddComponent<Rigidbody>();
            return go;
        }
    }

    public static class SlicerExtensions
    {
        /// <summary>Null where the plane misses the mesh.</summary>
        public static SlicedHull Slice(this GameObject obj, Plane plane, Material crossSectionMaterial = null)
        {
            Mesh mesh = obj.GetComponent<MeshFilter>()?.sharedMesh;
            if (mesh == null) return null;
            var upper = new List<Vector3>();
            var lower = new List<Vector3>();
            var edge = new List<Vector3>();
            var v = mesh.vertices;
            float orientation = 0;
            for (int i = 0; i + 2 < mesh.triangles.Length; i += 3)
            {
                var tri = new[] { v[mesh.triangles[i]], v[mesh.triangles[i + 1]], v[mesh.triangles[i + 2]] };
                orientation += Vector3.Dot(tri[0], Vector3.Cross(tri[1], tri[2]));
                if (tri.All(p => plane.SideOf(p) == SideOfPlane.ON)) continue;
                Fan(Clip(tri, plane, 1, edge), upper);
                Fan(Clip(tri, plane, -1, edge), lower);
            }
            if (upper.Count == 0 || lower.Count == 0) return null;
            var cap = edge.Aggregate(new List<Vector3>(), (l, p) => { if (!l.Any(q => (q - p).magnitude < 1e-4f)) l.Add(p); return l; });
            if (cap.Count >= 3)
            {
                Vector3 centre = cap.Aggregate(Vector3.zero, (a, b) => a + b) / cap.Count;
                Vector3 u = (cap[0] - centre).normalized, w = Vector3.Cross(plane.normal, u);
                cap = cap.OrderBy(p => Mathf.Atan2(Vector3.Dot(p - centre, w), Vector3.Dot(p - centre, u))).ToList();
                for (int i = 0; i < cap.Count; i++)
                {
                    Vector3 a = cap[i], b = cap[(i + 1) % cap.Count];
                    // Wound like the rest of the mesh: facing out of each part.
                    bool outwardUp = Vector3.Dot(Vector3.Cross(a - centre, b - centre), plane.normal) * orientation > 0;
                    lower.AddRange(outwardUp ? new[] { centre, a, b } : new[] { centre, b, a });
                    upper.AddRange(outwardUp ? new[] { centre, b, a } : new[] { centre, a, b });
                }
            }
            return new SlicedHull { upperHull = Build(upper, mesh.name), lowerHull = Build(lower, mesh.name) };
        }

        /// <summary>The part of the polygon on one side of the plane (Sutherland-Hodgman).</summary>
        static List<Vector3> Clip(Vector3[] poly, Plane plane, int side, List<Vector3> edge)
        {
            var result = new List<Vector3>();
            for (int i = 0; i < poly.Length; i++)
            {
                Vector3 a = poly[i], b = poly[(i + 1) % poly.Length];
                float da = plane.Distance(a) * side, db = plane.Distance(b) * side;
                if (da >= -1e-5f) result.Add(a);
                if (System.Math.Abs(da) <= 1e-5f) edge.Add(a);
                if ((da > 1e-5f && db < -1e-5f) || (da < -1e-5f && db > 1e-5f))
                {
                    var p = a + (b - a) * (da / (da - db));
                    result.Add(p);
                    edge.Add(p);
                }
            }
            return result;
        }

        static void Fan(List<Vector3> poly, List<Vector3> into)
        {
            for (int i = 1; i + 1 < poly.Count; i++) into.AddRange(new[] { poly[0], poly[i], poly[i + 1] });
        }

        /// <summary>
        /// The mesh holds only positions, with one vertex for each triangle corner and no normals
        /// or UVs; EzySlice also carries the original mesh's UVs and normals over to both hulls.
        /// </summary>
        static Mesh Build(List<Vector3> points, string name) =>
            new Mesh { name = name, vertices = points.ToArray(), triangles = Enumerable.Range(0, points.Count).ToArray() };
    }
}
