/*
 * Declares FMOD Studio interop types: a user-property type enum, a union of property values,
 * marker and beat property structs, and system callback flags.
 */
using System;
using System.Runtime.InteropServices;
using FMODUnity;

namespace FMOD
{
    namespace Studio
    {
        /// <summary>
        /// INTEGER is set to 0, and the rest follow in order as 1, 2 and 3.
        /// </summary>
        public enum USER_PROPERTY_TYPE : int
        {
            INTEGER = 0,
            BOOLEAN,
            FLOAT,
            STRING,
        }

        /// <summary>
        /// With explicit layout every field sits at offset 0, so the four fields overlap in memory.
        /// Read only the field that matches the property's type.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        struct Union_IntBoolFloatString
        {
            [FieldOffset(0)]
            public int intvalue;
            [FieldOffset(0)]
            public bool boolvalue;
            [FieldOffset(0)]
            public float floatvalue;
            [FieldOffset(0)]
            public StringWrapper stringvalue;
        };

        public struct TIMELINE_MARKER_PROPERTIES
        {
            public StringWrapper name;
            public int position;
        };

        public struct TIMELINE_BEAT_PROPERTIES
        {
            public int bar;
            public int beat;
            public int position;
            public float tempo;
            public int timesignatureupper;
            public int timesignaturelower;
        };

        /// <summary>
        /// Each value is a single bit, so values can be combined with bitwise OR. ALL sets all 32
        /// bits.
        /// </summary>
        [Flags]
        public enum SYSTEM_CALLBACK_TYPE : uint
        {
            PREUPDATE = 0x00000001,
            POSTUPDATE = 0x00000002,
            BANK_UNLOAD = 0x00000004,
            ALL = 0xFFFFFFFF,
        };
    }
}
