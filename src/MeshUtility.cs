using UnityEngine;

public static class MeshUtility
{
    /// <summary>
    /// Volume enclosed by the mesh's triangles in its own space: the absolute sum of the signed
    /// tetrahedra from the origin to each triangle.
    /// </summary>
    public static float VolumeOfMesh(Mesh mesh)
    {
        float volume = 0;
        Vector3[] vertices = mesh.vertices;
        int[] triangles = mesh.triangles;
        for (int i = 0; i + 2 < triangles.Length; i += 3) {
            Vector3 p1 = vertices[triangles[i]];
            Vector3 p2 = vertices[triangles[i + 1]];
            Vector3 p3 = vertices[triangles[i + 2]];
            volume += Vector3.Dot(p1, Vector3.Cross(p2, p3)) / 6f;
        }
        return Mathf.Abs(volume);
    }
}
