/*
 * Abstract ScriptableObject contract for a list of object references that subclasses build, tear
 * down and look up by GUID string.
 */
using UnityEngine;
using RG.Core.Base;

public abstract class ObjectsReferenceList : RGScriptableObject
{
    public abstract void Build();
    public abstract void Destroy();
    public abstract Object GetReferenceObjectByGUID(string id);
}
