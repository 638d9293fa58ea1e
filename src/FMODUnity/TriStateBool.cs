/*
 * Three-way switch: Disabled, Enabled or Development. Disabled is the zero default.
 */
namespace FMODUnity
{
    public enum TriStateBool
    {
        Disabled,
        Enabled,
        Development,
    }
}
