/*
 * Builds a visibility graph over this object's child transforms and bakes routes through it.
 * Generate renames each child to a numbered agent and puts it on the dedicated layer with a box
 * collider. It then links two agents as neighbours when a raycast from one hits the other first,
 * and sorts each neighbour list nearest-first. Next it resets the MagMesh_BakedData component and,
 * given at least eight agents, runs FindRouteBetween, which appends routeInfo entries to that
 * component. Agent names double as identity: the last two characters of a name are its code, and
 * route and bud strings are built from those codes and parsed back through them.
 */
using MagMesh_API;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MagMesh : MonoBehaviour
{
    /// <summary>
    /// Filled by Generate in child order, so index i matches the name suffix i; the closest-point
    /// and transform lookups scan it linearly.
    /// </summary>
    public MagMeshAgent[] allAgents;
    /// <summary>
    /// Layers the neighbour raycasts test; it must include MagMeshLayer, since a link is accepted
    /// only when the hit collider is on that layer.
    /// </summary>
    public LayerMask rayCollisionLayers;
    public Texture gg;
    public Texture bg;
    public bool crazyColors = false;
    /// <summary>
    /// colI keeps its value between gizmo redraws, so the colour given to a particular agent's rays
    /// can change from one repaint to the next.
    /// </summary>
    int colI = 0;

    MagMesh_BakedData mmBD;
    /// <summary>
    /// Agents decoded from the bud currently being followed; isValuePresentInNodes treats those
    /// already visited as passable (ignore) instead of blocked.
    /// </summary>
    public System.Collections.Generic.List<budData> lastLoopBudData;

    public void Generate()
    {
        Debug.Log("Creating MAG~MESH!");
        // NameToLayer returns -1 for an undefined layer name, so this exits before any child is
        // renamed or given a collider.
        if (LayerMask.NameToLayer("MagMeshLayer") == -1)
        {
            Debug.LogError("Please create layer MagMeshLayer in layers");
            return;
        }

        // One agent per direct child only; grandchildren are not included.
        allAgents = new MagMeshAgent[this.transform.childCount];
        for (int i = 0; i < this.transform.childCount; i++)
        {
            allAgents[i] = new MagMeshAgent();
            allAgents[i].me = this.transform.GetChild(i);
            int magMeshLayer = LayerMask.NameToLayer("MagMeshLayer");
            // Disables physics collisions between the mesh layer and all 32 layers, so the added
            // box colliders never collide with other colliders, while raycasts can still hit them.
            for (int j = 0; j <= 31; j++)
            {
                Physics.IgnoreLayerCollision(magMeshLayer, j);
            }
            // The name carries the index. GetAgentCode later reads its last two characters, e.g.
            // MagMesh_Agent_5 gives _5 and MagMesh_Agent_12 gives 12, so codes stay distinct only
            // for indexes up to 99.
            allAgents[i].me.gameObject.name = "MagMesh_Agent_" + i;
            allAgents[i].me.gameObject.layer = magMeshLayer;
            // This collider is what the neighbour raycasts hit.
            if (!allAgents[i].me.gameObject.GetComponent<BoxCollider>())
            {
                allAgents[i].me.gameObject.AddComponent<BoxCollider>();
            }
        }

        // Runs as a second pass, after every child has its layer and collider, because each
        // raycast needs all target colliders in place.
        for (int i = 0; i < this.transform.childCount; i++)
        {
            allAgents[i].neighbours = new List<Transform>();
            allAgents[i].neighbours.Clear();
            foreach (MagMeshAgent t in allAgents)
            {
                if (t != allAgents[i])
                {

                    // Link test: cast from agent i toward t, and accept t only if the first
                    // collider hit within 1000 units is t's own. Any closer agent or obstacle on
                    // rayCollisionLayers blocks the link, and each direction is tested on its own.
                    Vector3 theDir = (t.me.position - allAgents[i].me.position).normalized;
                    RaycastHit hit;
                    if (Physics.Raycast(allAgents[i].me.position, theDir, out hit, 1000f, rayCollisionLayers))
                    {
                        if (hit.collider.gameObject.layer == LayerMask.NameToLayer("MagMeshLayer"))
                        {
                            if (hit.collider.transform == t.me)
                            {
                                allAgents[i].neighbours.Add(t.me);
                            }
                        }
                    }
                    // The list is kept nearest-first, so FindRouteBetween always tries the closest
                    // unvisited neighbour before the others.
                    allAgents[i].neighbours = allAgents[i].neighbours
                        .OrderBy(x => Vector3.Distance(allAgents[i].me.position, x.transform.position))
                        .ToList();
                }
            }
        }

        // Adds the baked-data holder if it is missing; InitializeBakeData then replaces its route
        // list, so routes from an earlier bake are dropped.
        if (!this.GetComponent<MagMesh_BakedData>())
        {
            this.gameObject.AddComponent<MagMesh_BakedData>();
        }
        mmBD = this.GetComponent<MagMesh_BakedData>();
        mmBD.InitializeBakeData();

        // The stored route runs from node 6 to node 7, so a mesh of fewer than eight nodes bakes none.
        if (allAgents.Length > 7)
        {
            FindRouteBetween(allAgents[6], allAgents[7]);
        }
    }

    /// <summary>
    /// Editor drawing while selected: a blue sphere of radius 2 on each agent, plus a ray to each
    /// neighbour whose length equals the distance, so it ends exactly on the neighbour.
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (allAgents.Length == 0)
        {
            return;
        }
        foreach (MagMeshAgent me in allAgents)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(me.me.position, 2f);
            if (me.neighbours.Count > 0)
            {
                if (crazyColors)
                {
                    // colI advances once per agent that has neighbours and wraps after 6, giving
                    // seven colours in turn; slot 6 picks a new random colour each time.
                    colI++;
                    if (colI > 6)
                    {
                        colI = 0;
                    }
                    if (colI == 0)
                    {
                        Gizmos.color = Color.magenta;
                    }
                    else if (colI == 1)
                    {
                        Gizmos.color = Color.cyan;
                    }
                    else if (colI == 2)
                    {
                        Gizmos.color = Color.red;
                    }
                    else if (colI == 3)
                    {
                        Gizmos.color = Color.green;
                    }
                    else if (colI == 4)
                    {
                        Gizmos.color = Color.yellow;
                    }
                    else if (colI == 5)
                    {
                        Gizmos.color = Color.white;
                    }
                    else if (colI == 6)
                    {
                        Gizmos.color = Random.ColorHSV();
                    }
                }
                else
                {
                    Gizmos.color = Color.magenta;
                }
                foreach (Transform t in me.neighbours)
                {
                    Vector3 dir = (t.position - me.me.position).normalized;
                    float dist = Vector3.Distance(me.me.position, t.position);
                    Gizmos.DrawRay(me.me.position, dir * dist);
                }
            }
        }
    }

    /// <summary>
    /// Returns the nearest agent, considering only agents closer than 1000 units. The result is a
    /// new MagMeshAgent sharing the found agent's transform and neighbour list, not the stored
    /// instance. It returns null with an error when no agent is in range or allAgents is empty.
    /// </summary>
    public MagMeshAgent FindClosestPoint(Vector3 position)
    {
        float closeDistance = 1000f;
        MagMeshAgent triggeredMeshAgent = new MagMeshAgent();
        foreach (MagMeshAgent me in allAgents)
        {
            if (Vector3.Distance(me.me.position, position) < closeDistance)
            {
                closeDistance = Vector3.Distance(me.me.position, position);
                triggeredMeshAgent.me = me.me;
                triggeredMeshAgent.neighbours = me.neighbours;
            }
        }
        if (triggeredMeshAgent.me == null)
        {
            Debug.LogError("Can not find any closest point! Make sure you have generated Mag Mesh!");
            return null;
        }
        return triggeredMeshAgent;
    }

    /// <summary>
    /// Same search as FindClosestPoint, but it returns only the transform.
    /// </summary>
    public Transform FindClosestTransform(Vector3 position)
    {
        float closeDistance = 1000f;
        MagMeshAgent triggeredMeshAgent = new MagMeshAgent();
        foreach (MagMeshAgent me in allAgents)
        {
            if (Vector3.Distance(me.me.position, position) < closeDistance)
            {
                closeDistance = Vector3.Distance(me.me.position, position);
                triggeredMeshAgent.me = me.me;
                triggeredMeshAgent.neighbours = me.neighbours;
            }
        }
        if (triggeredMeshAgent.me == null)
        {
            Debug.LogError("Can not find any closest point! Make sure you have generated Mag Mesh!");
            return null;
        }
        return triggeredMeshAgent.me;
    }

    /// <summary>
    /// One decoded entry of a bud string: the agent, and the number of '_'-prefixed pairs read up
    /// to and including it.
    /// </summary>
    [System.Serializable]
    public class budData
    {
        public int index;
        public MagMeshAgent agent;
    }

    /// <summary>
    /// Depth-first walk from mma1 along nearest-first neighbours until mma2 is a neighbour of the
    /// current agent. Each finished route is stored with its nodes, summed length and code.
    /// Neighbours not taken become "possible buds": the code of the path so far plus the skipped
    /// neighbour. The search ends when no buds remain, when the walk backs up to depth 0 with
    /// nowhere to go, or when the current agent has no neighbour left to try.
    /// </summary>
    public void FindRouteBetween(MagMeshAgent mma1, MagMeshAgent mma2)
    {
        // nodes collects every agent visited in all passes and is never cleared. Later passes can
        // therefore re-enter only those visited agents that appear in lastLoopBudData (the ignore
        // case).
        bool gotEverything = false;
        List<MagMeshAgent> nodes = new List<MagMeshAgent>();
        // A queue of route prefixes; each finished route pops the first one into lastLoopBudData
        // for the next pass.
        List<string> possibleBuds = new List<string>();
        lastLoopBudData = new List<budData>();
        //Total routes
        int tr = 0;
        bool isNodeIssue = false;
        // Each pass of this loop walks once from mma1 and records at most one route.
        while (!gotEverything)
        {
            float routeDistance = 0f;
            MagMeshAgent currentAgent = new MagMeshAgent();
            currentAgent = mma1;
            // i is incremented when an agent is entered and decremented on a backtrack, and
            // nodes[i] is taken as the agent to return to.
            int i = 0;
            bool nodeFound = false;
            // Concatenated two-character codes of correctOrder, e.g. agents 6, 3 and 7 give
            // _6_3_7.
            string route = string.Empty;
            List<MagMeshAgent> correctOrder = new List<MagMeshAgent>();
            while (!nodeFound)
            {
                //Go through all neighbours
                int j = 0;
                // j counts failed tries from the current agent. It resets to 0 whenever a new
                // agent is entered and rises on each backtrack, and the walk gives up once j
                // reaches the current agent's neighbour count.
                while (j < currentAgent.neighbours.Count)
                {
                    Debug.Log("<color=green>currentAgent : " + currentAgent.me.name + "</color>");
                    foreach (Transform node in currentAgent.neighbours)
                    {
                        //When we reach the end
                        if (node == mma2.me)
                        {
                            if (isValuePresentInNodes(currentAgent, nodes) == choicesOfPresence.notPresent)
                            {
                                nodes.Add(currentAgent);
                            }
                            correctOrder.Add(currentAgent);
                            route += GetAgentCode(currentAgent);
                            if (isValuePresentInNodes(FindAgentFromTransform(node), nodes) == choicesOfPresence.notPresent)
                            {
                                nodes.Add(FindAgentFromTransform(node));
                            }
                            correctOrder.Add(FindAgentFromTransform(node));
                            route += GetAgentCode(FindAgentFromTransform(node));
                            nodeFound = true;
                            break;
                        }
                    }
                    if (!nodeFound)
                    {
                        // Unvisited agent: record it, then step to its first unvisited neighbour,
                        // which is the nearest one. Every other unvisited neighbour is queued as a
                        // bud, made of the path code plus that neighbour's code, e.g. path _6_3
                        // with skipped neighbour 12 gives _6_312.
                        if (isValuePresentInNodes(currentAgent, nodes) == choicesOfPresence.notPresent)
                        {
                            nodes.Add(currentAgent);
                            correctOrder.Add(currentAgent);
                            route += GetAgentCode(currentAgent);
                            i++;
                            bool addedNewNode = false;
                            foreach (Transform node in currentAgent.neighbours)
                            {
                                if (isValuePresentInNodes(FindAgentFromTransform(node), nodes) == choicesOfPresence.notPresent)
                                {
                                    Debug.Log("We are here for neighbour" + node.name);
                                    if (!addedNewNode)
                                    {
                                        currentAgent = FindAgentFromTransform(node);
                                        Debug.Log("Adding " + node.name + " as node");
                                        addedNewNode = true;
                                        j = 0;
                                    }
                                    else
                                    {
                                        string pb = string.Empty;
                                        foreach (MagMeshAgent pbMma in correctOrder)
                                        {
                                            pb += GetAgentCode(pbMma);
                                        }
                                        pb += GetAgentCode(FindAgentFromTransform(node));
                                        possibleBuds.Add(pb);
                                    }
                                }
                            }
                            // Dead end with no unvisited neighbour: step back to an earlier node
                            // and count one more try.
                            if (!addedNewNode)
                            {
                                //Remove this agent from node
                                i--;
                                //Go back to the previous best neighbour
                                currentAgent = nodes[i];
                                j++;
                            }
                        }
                        //If node Present
                        else if (isValuePresentInNodes(currentAgent, nodes) == choicesOfPresence.ignore)
                        {
                            Debug.Log("<color=red>Removing " + currentAgent.me.name + " from lastLoopBudData!</color>");
                            lastLoopBudData.Remove(GetBudDataByAgent(currentAgent));
                            Debug.Log("<color=yellow>Ignoring node </color>" + currentAgent.me.name);
                            correctOrder.Add(currentAgent);
                            route += GetAgentCode(currentAgent);
                            i++;
                            bool addedNewNode = false;
                            foreach (Transform node in currentAgent.neighbours)
                            {
                                if (isValuePresentInNodes(FindAgentFromTransform(node), nodes) == choicesOfPresence.notPresent)
                                {
                                    Debug.Log("We are here for neighbour" + node.name);
                                    if (!addedNewNode)
                                    {
                                        currentAgent = FindAgentFromTransform(node);
                                        Debug.Log("Adding " + node.name + " as node");
                                        addedNewNode = true;
                                        j = 0;
                                    }
                                    else
                                    {
                                        string pb = string.Empty;
                                        foreach (MagMeshAgent pbMma in correctOrder)
                                        {
                                            pb += GetAgentCode(pbMma);
                                        }
                                        pb += GetAgentCode(FindAgentFromTransform(node));
                                        possibleBuds.Add(pb);
                                        Debug.Log("Adding string " + pb + " to possible buds!");
                                    }
                                }
                                else if
                                (isValuePresentInNodes
                                    (
                                    FindAgentFromTransform(node), 
                                    nodes) == choicesOfPresence.ignore)
                                {
                                    Debug.Log("<color=yellow>We are ignoring the neighbour</color>" + node.name);
                                    if (!addedNewNode)
                                    {
                                        currentAgent = FindAgentFromTransform(node);
                                        Debug.Log("Passing " + node.name + " as currentAgent");
                                        addedNewNode = true;
                                        j = 0;
                                    }
                                    else
                                    {
                                        string pb = string.Empty;
                                        foreach (MagMeshAgent pbMma in correctOrder)
                                        {
                                            pb += GetAgentCode(pbMma);
                                        }
                                        pb += GetAgentCode(FindAgentFromTransform(node));
                                        possibleBuds.Add(pb);
                                        Debug.Log("Adding string " + pb + " to possible buds!");
                                    }
                                }
                            }
                            if (!addedNewNode)
                            {
                                //Remove this agent from node
                                i--;
                                //Go back to the previous best neighbour
                                currentAgent = nodes[i];
                                j++;
                            }
                        }
                        else if (isValuePresentInNodes(currentAgent, nodes) == choicesOfPresence.present)
                        {
                            Debug.Log("Node present : "+currentAgent.me.name);
                            if (i > 0)
                            {
                                i--;
                                currentAgent = nodes[i];
                                j++;
                            }
                            else
                            {
                                isNodeIssue = true;
                                nodeFound = true;
                                gotEverything = true;
                                break;
                            }
                        }

                    }
                    //Passed this node.. Continue as normal!
                    else
                    {
                        break;
                    }
                }

                /*ROUTE FOUND FOR THE FIRST TIME*/
                if (nodeFound)
                {
                    // isNodeIssue marks the dead-start exit, which records no route.
                    if (!isNodeIssue)
                    {
                        Debug.Log("Route found with possible buds : ");
                        foreach (string pb in possibleBuds)
                        {
                            Debug.Log(pb + "\n");
                        }
                        tr++;
                        // Sums the straight segments between consecutive route agents, e.g. agents
                        // at (0,0,0), (3,0,0) and (3,4,0) give 3 + 4 = 7.
                        if (correctOrder.Count > 1)
                        {
                            for (int i2 = 1; i2 < correctOrder.Count; i2++)
                            {
                                routeDistance += Vector3.Distance(correctOrder[i2].me.position, correctOrder[i2 - 1].me.position);
                            }
                        }
                        routeInfo final = new routeInfo();
                        final.nodes = correctOrder;
                        final.routeDistance = routeDistance;
                        final.routeCode = route;
                        // mmBD is assigned only in Generate and RemoveBakedData, so when neither
                        // has run the route is logged as an error and not stored.
                        if (mmBD != null)
                        {
                            mmBD.allRoutes.Add(final);
                        }
                        else
                        {
                            Debug.LogError("Can not find any baked data!");
                        }
                        // The next pass follows the oldest queued bud, whose decoded agents become
                        // passable in isValuePresentInNodes; with no buds left the search is
                        // complete.
                        if (possibleBuds.Count > 0)
                        {
                            lastLoopBudData = new List<budData>();
                            lastLoopBudData = GenerateBudData(possibleBuds[0]);
                            possibleBuds.RemoveAt(0);
                        }
                        else
                        {
                            gotEverything = true;
                        }
                    }
                }
                else
                {
                    // The error is logged only when no pass has stored any route.
                    if (mmBD.allRoutes.Count == 0)
                    {
                        Debug.LogError("NO ROUTES FOUND");
                    }
                    // No neighbour is left to try from here, so the search ends.
                    nodeFound = true;
                    gotEverything = true;
                }
            }
        }
    }
    /// <summary>
    /// Linear lookup by transform; returns null for a transform that is not one of the agents.
    /// </summary>
    public MagMeshAgent FindAgentFromTransform(Transform t)
    {
        foreach (MagMeshAgent mma in allAgents)
        {
            if (mma.me == t)
            {
                return mma;
            }
        }
        return null;
    }

    /// <summary>
    /// Fetches the component here if Generate has not set mmBD; MagMesh_BakedData must already be
    /// on this object.
    /// </summary>
    public void RemoveBakedData()
    {
        if (mmBD == null)
        {
            mmBD = this.GetComponent<MagMesh_BakedData>();
        }
        mmBD.RemoveData();
    }

    /// <summary>
    /// Outcome of isValuePresentInNodes: notPresent means unvisited, ignore means visited but on
    /// the current bud path, and present means visited and blocked.
    /// </summary>
    enum choicesOfPresence
    {
        notPresent, ignore, present
    }


    /// <summary>
    /// With no bud data, membership in nodes alone decides between present and notPresent. With bud
    /// data, a visited agent is ignore if it appears in lastLoopBudData and present otherwise. An
    /// unvisited agent stays notPresent in both cases.
    /// </summary>
    choicesOfPresence isValuePresentInNodes(MagMeshAgent mma, List<MagMeshAgent> nodes)
    {
        choicesOfPresence temp = choicesOfPresence.notPresent;
        foreach (MagMeshAgent n in nodes)
        {
            if (lastLoopBudData.Count == 0)
            {
                if (mma == n)
                {
                    temp = choicesOfPresence.present;
                }
            }
            else
            {
                if (mma == n)
                {
                    foreach (budData bd in lastLoopBudData)
                    {
                        if (mma == bd.agent)
                        {
                            temp = choicesOfPresence.ignore;
                            return temp;
                        }
                        temp = choicesOfPresence.present;
                    }
                }
            }

        }
        return temp;
    }

    /// <summary>
    /// Takes the last two characters of the agent's name, e.g. MagMesh_Agent_5 gives _5 and
    /// MagMesh_Agent_27 gives 27.
    /// </summary>
    string GetAgentCode(MagMeshAgent mma)
    {
        string stringAgentCode = mma.me.name;
        stringAgentCode = stringAgentCode.Substring(stringAgentCode.Count() - 2, 2);
        return stringAgentCode;
    }

    /// <summary>
    /// Inverse of GetAgentCode once the leading '_' is trimmed: 5 finds MagMesh_Agent_5; returns
    /// null when no agent has that name.
    /// </summary>
    MagMeshAgent GetAgentByCode(string s)
    {
        s = "MagMesh_Agent_" + s;
        foreach (MagMeshAgent mma in allAgents)
        {
            if (mma.me.name == s)
            {
                return mma;
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the code two characters at a time. A pair starting with '_' raises budIndex, and the
    /// pair without its '_' is looked up as the agent number. E.g. "_312" gives agents 3 and 12 with
    /// indexes 1 and 1.
    /// </summary>
    List<budData> GenerateBudData(string budCode)
    {
        int budIndex = 0;
        MagMeshAgent mma = new MagMeshAgent();
        Debug.Log("Getting bud data from : " + budCode);
        List<budData> temp = new List<budData>();
        // Steps by two because every code is exactly two characters; an odd-length string would
        // make Substring throw on its last step.
        for (int i = 0; i < budCode.Length; i += 2)
        {
            if (budCode[i] == '_')
            {
                budIndex++;
            }
            mma = GetAgentByCode(budCode.Substring(i, 2).TrimStart('_'));
            budData tb = new budData();
            tb.agent = mma;
            tb.index = budIndex;
            temp.Add(tb);
        }
        return temp;
    }

    /// <summary>
    /// Returns the first bud entry for the agent, or null when the agent is not on the bud path; in
    /// that case the Remove call in FindRouteBetween removes nothing.
    /// </summary>
    budData GetBudDataByAgent(MagMeshAgent mma)
    {
        foreach(budData bd in lastLoopBudData)
        {
            if (bd.agent == mma)
            {
                return bd;
            }
        }
        return null;
    }

}
