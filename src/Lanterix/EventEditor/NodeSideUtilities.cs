namespace RG.Lanterix.EventEditor
{
    public static class NodeSideUtilities
    {
        /// <summary>
        /// Connection type ids; each equals the literal id other nodes pass for the same type, so
        /// their knobs connect.
        /// </summary>
        public static class Connections
        {
            public const string FLOW = "Flow";
            public const string BOOL = "Bool";
            public const string FLOAT = "Float";
            public const string CHARACTER = "Character";
            public const string CHARACTER_LIST = "CharacterList";
            public const string CHARACTER_STATUS_CONNECTION = "CharacterStatusConnection";
            public const string LOCALIZED_STRING = "LocalizedString";
        }
    }
}
