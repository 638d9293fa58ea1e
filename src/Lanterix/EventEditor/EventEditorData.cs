namespace RG.Lanterix.EventEditor
{
    /// <summary>
    /// Connection type ids of the event editor; ACTIONS_ID is the flow that runs the actions, the
    /// "Flow" id the runner follows.
    /// </summary>
    public static class EventEditorData
    {
        public const string ACTIONS_ID = "Flow";
        public const string BOOL_VALUE_ID = "Bool";
        public const string INT_VALUE_ID = "Int";
        public const string FLOAT_VALUE_ID = "Float";
        public const string SHIP_SYSTEM_ID = "ShipSystem";
        public const string SOUND_SLOT_ID = "SoundSlot";
        public const string CONSUMABLE_REMEDIUM = "ConsumableRemedium";
    }
}
