/*
 * Serializable data shared by the mesh: an agent is a transform plus its neighbour transforms; a
 * routeInfo holds ordered agents, their summed length and their concatenated codes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MagMesh_API
{
    [System.Serializable]
    public class MagMeshAgent
    {
        public Transform me;
        public List<Transform> neighbours;
    }

    [System.Serializable]
    public class routeInfo
    {
        public List<MagMeshAgent> nodes;
        public float routeDistance;
        public string routeCode;
    }
}
