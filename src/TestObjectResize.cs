/*
 * Cycles through a mesh list on each left click, wrapping to the start, and scales the object
 * uniformly so the mesh's largest local bounds dimension becomes 1. Because meshNum starts at 0,
 * the first click shows the mesh at index 1.
 */
using UnityEngine;

public class TestObjectResize : MonoBehaviour
{
    public Mesh[] meshes;
    private int meshNum = 0;
    private MeshFilter filter;

    void Start()
    {
        filter = GetComponent<MeshFilter>();
    }

    void Update()
    {
        if(Input.GetMouseButtonDown(0))
        {
            NextMesh();
        }
    }

    void NextMesh()
    {
        meshNum++;
        if (meshNum >= meshes.Length) meshNum = 0;

        Mesh newMesh = meshes[meshNum];

        filter.sharedMesh = newMesh;
        float max = 0f;
        for (int i = 0; i < 3; i++)
        {
            if (newMesh.bounds.size[i] > max)
            {
                max = newMesh.bounds.size[i];
            }
        }

        // Bounds of (2, 4, 1) give a maximum of 4, so the scale is 0.25.
        transform.localScale = Vector3.one * (1 / max);
    }
}
