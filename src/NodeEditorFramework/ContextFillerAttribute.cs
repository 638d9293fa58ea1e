/*
 * Lets methods be tagged as fillers for a context menu of one ContextType, and checks whether a
 * tagged method has a usable signature. AssureValidity accepts only non-generic, void-returning
 * methods taking exactly a NodeEditorInputInfo and then a GenericMenu.
 */
using System;
using System.Reflection;
using NodeEditorFramework;
using NodeEditorFramework.Utilities;
using UnityEngine;

namespace NodeEditorFramework
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ContextFillerAttribute : Attribute
    {
        public ContextFillerAttribute(ContextType type)
        {
            contextType = type;
        }

        public ContextType contextType { get; private set; }

        internal static bool AssureValidity(MethodInfo method, ContextFillerAttribute attr)
        {
            if (!method.IsGenericMethod && !method.IsGenericMethodDefinition
                && (method.ReturnType == null || method.ReturnType == typeof(void)))
            {
                ParameterInfo[] paramInfo = method.GetParameters();
                if (paramInfo.Length == 2 && paramInfo[0].ParameterType == typeof(NodeEditorInputInfo) && paramInfo[1].ParameterType == typeof(GenericMenu))
                    return true;
                // The warning is logged only for non-generic void methods with the wrong
                // parameters; generic or value-returning methods are rejected without any log.
                Debug.LogWarning("Method " + method.Name + " has incorrect signature for ContextAttribute!");
            }
            return false;
        }
    }
}
