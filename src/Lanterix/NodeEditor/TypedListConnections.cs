using System;
using System.Collections.Generic;
using NodeEditorFramework;
using RG.Lanterix.Survival;

namespace RG.Lanterix.NodeEditor
{
    /// <summary>
    /// Lists of one kind, drawn like any list; their types are lists, so they also fit the "List"
    /// knobs of the list nodes.
    /// </summary>
    public class CharacterListConnection : ListConnection, IConnectionTypeDeclaration
    {
        public new const string ID = "CharacterList";
        public new string Identifier => ID;
        public new Type Type => typeof(List<Character>);
    }

    public class ItemListConnection : ListConnection, IConnectionTypeDeclaration
    {
        public new const string ID = "ItemList";
        public new string Identifier => ID;
        public new Type Type => typeof(List<IItem>);
    }

    public class ResourcesListConnection : ListConnection, IConnectionTypeDeclaration
    {
        public new const string ID = "ResourcesList";
        public new string Identifier => ID;
        public new Type Type => typeof(List<Resource>);
    }

    public class ExpeditionThreatListConnection : ListConnection, IConnectionTypeDeclaration
    {
        public new const string ID = "ExpeditionThreatList";
        public new string Identifier => ID;
        public new Type Type => typeof(List<ExpeditionThreat>);
    }
}
