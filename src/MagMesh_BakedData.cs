/*
 * Stores the routes MagMesh bakes; InitializeBakeData replaces the list before a bake, and
 * RemoveData empties it.
 */
using MagMesh_API;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MagMesh))]
public class MagMesh_BakedData : MonoBehaviour
{
    public List<routeInfo> allRoutes;

    public void InitializeBakeData()
    {
        allRoutes = new List<routeInfo>();
        allRoutes.Clear();
    }

    public void RemoveData()
    {
        allRoutes.Clear();
    }


}
