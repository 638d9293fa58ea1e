/*
 * A list asset of variables that, when enabled, builds a lookup keyed by each variable's asset
 * name and clears that lookup when destroyed. GetReferenceObjectByGUID answers from the lookup,
 * returning the variable or throwing.
 */
using RG.Core.Base;
using RG.Lanterix.EventEditor;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RG.Lanterix.EventEditor
{
    [Serializable]
    [CreateAssetMenu(menuName = "60 Lanterix!/New Variable Reference List", fileName = "New Variable Reference List")]
    public class VariableReferenceList : ObjectsReferenceList
    {
        /// <summary>
        /// Keyed by asset name and rebuilt from _variables by Build.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> _objects;
        [SerializeField]
        private List<Variable> _variables = new List<Variable>();


        public List<Variable> Variables
        {
            get { return _variables; }
            set { _variables = value; }
        }

        private void OnEnable()
        {
            Build();
        }

        private void OnDestroy()
        {
            Destroy();
        }

        public override void Build()
        {
            _objects = new Dictionary<string, UnityEngine.Object>();

            // Null entries are skipped with a warning. On a repeated name the first variable is
            // kept and later ones are logged as errors, so [A, null, A] yields a single entry for
            // A.
            for (int i = 0; i < _variables.Count; i++)
            {
                if (_variables[i] == null)
                {
                    Debug.LogWarning("Null Variable in " + name);
                    continue;
                }

                if (_objects.ContainsKey((_variables[i]).name))
                {
                    Debug.LogError(string.Format("Duplicate ID. Object in dictionary: {0}.", _objects[(_variables[i]).name].name));
                    continue;
                }

                _objects.Add((_variables[i].name), _variables[i]);
            }
        }

        public override void Destroy()
        {
            // Clear empties the dictionary but keeps it, so any lookup until the next Build throws
            // the missing-key exception.
            if (_objects != null)
            {
                _objects.Clear();
            }
        }

        /// <summary>
        /// The id must match a variable's asset name; an unknown name throws an Exception that
        /// includes it.
        /// </summary>
        public override UnityEngine.Object GetReferenceObjectByGUID(string id)
        {
            if (_objects.ContainsKey(id))
            {
                return _objects[id];
            }

            throw new Exception(string.Format("There is no {0} in dictionary", id));
        }
    }
}
