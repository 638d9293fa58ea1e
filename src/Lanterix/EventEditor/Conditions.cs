namespace RG.Lanterix.EventEditor
{
    public static class Conditions
    {
        /// <summary>
        /// Connection type ids; each equals the literal id other nodes pass for the same type, so
        /// their knobs connect.
        /// </summary>
        public static class ConnectionType
        {
            public const string Flow = "Flow";
            public const string Int = "Int";
            public const string Bool = "Bool";
            public const string LanterixEvent = "LanterixEvent";
            public const string LocalizedString = "LocalizedString";
            public const string TooltipTerm = "TooltipTerm";
        }
    }
}
