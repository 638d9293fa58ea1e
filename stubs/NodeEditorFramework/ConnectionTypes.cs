// Stand-in for NodeEditorFramework's connection types: the IConnectionTypeDeclaration classes of the assembly, by id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
    public class TypeData
    {
        public TypeData(IConnectionTypeDeclaration declaration)
        {
            Identifier = declaration.Identifier;
            Type = declaration.Type;
            Color = declaration.Color;
        }

        public string Identifier { get; }
        public Type Type { get; }
        public Color Color { get; }
    }

    public static class ConnectionTypes
    {
        private static Dictionary<string, TypeData> _types;

        /// <summary>The declared type with this id, or null when none is declared.</summary>
        public static TypeData GetTypeData(string typeID)
        {
            if (_types == null)
            {
                Register();
            }
            return typeID != null && _types.TryGetValue(typeID, out TypeData data) ? data : null;
        }

        /// <summary>
        /// An output fits an input of the same id, or of a declared type its declared type can be assigned to
        /// (a Bool into an Object input); an Object knob (declared as object) fits any value knob either way, the reader
        /// casting the value; flow (void) fits flow only.
        /// </summary>
        public static bool Fits(string outputTypeID, string inputTypeID)
        {
            if (outputTypeID == inputTypeID)
            {
                return true;
            }
            Type output = GetTypeData(outputTypeID)?.Type, input = GetTypeData(inputTypeID)?.Type;
            if (output == typeof(void) || input == typeof(void))
            {
                return false;
            }
            return output == typeof(object) || input == typeof(object) || output != null && input != null && input.IsAssignableFrom(output);
        }

        private static void Register()
        {
            _types = new Dictionary<string, TypeData>();
            foreach (Type type in typeof(ConnectionTypes).Assembly.GetTypes())
            {
                if (type.IsAbstract || type.IsInterface || !typeof(IConnectionTypeDeclaration).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }
                var data = new TypeData((IConnectionTypeDeclaration)Activator.CreateInstance(type));
                if (!_types.TryAdd(data.Identifier, data))
                {
                    Debug.LogWarning("Connection type " + data.Identifier + " is declared twice; " + type.FullName + " is ignored.");
                }
            }
        }
    }
}
