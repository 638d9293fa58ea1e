/*
 * Unity component that holds one serialized flag for enabling the design stack, editable in the
 * inspector.
 */
using RG.Lanterix.NodeEditor;
using UnityEngine;

public class DesignStackManager : MonoBehaviour
{
    [SerializeField]
    private bool _enableDesignStack;
}
