/*
 * Returns the shared mesh of a named MeshFilter child, searching the hierarchy only on the first
 * request for each name.
 */
using System.Collections.Generic;

using UnityEngine;

using Object = UnityEngine.Object;
using TBL;
using static Net;

public class SkillIconMeshManager : MonoBehaviour
{
    //cached dictionary mesh
    private Dictionary<string, Mesh> cached_mesh = new Dictionary<string, Mesh>();

    public Mesh GetIconMesh(string mesh_name)
    {
        Mesh ret = null;
        if(!cached_mesh.TryGetValue(mesh_name, out ret))
        {
            // A cache miss calls FindChild and then caches the mesh it found, so later calls with
            // the same name skip the search.
            ret = transform.FindChild<MeshFilter>(mesh_name).sharedMesh;
            cached_mesh.Add(mesh_name, ret);
        }
        return ret;
    }
}
