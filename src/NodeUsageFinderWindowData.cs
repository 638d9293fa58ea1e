/*
 * ScriptableObject holding the node usage finder's node id, variable and function, plus an asset
 * path constant.
 */
using UnityEngine;

public class NodeUsageFinderWindowData : ScriptableObject
{
    private const string NodeUsageFinderWindowDataPath = "/Settings/NodeUsageFinder.asset";
    public string NodeId;
    public RG.Lanterix.EventEditor.Variable Variable;
    public RG.Lanterix.EventEditor.NodeFunction Function;
}
