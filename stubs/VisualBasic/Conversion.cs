// Stand-in for Microsoft.VisualBasic.dll, which Debian's Mono lacks: the one member the code calls.
namespace Microsoft.VisualBasic
{
    /// <summary>
    /// Only Hex(ushort) is here; the library's Conversion.Hex also takes the other integer types
    /// and object.
    /// </summary>
    public static class Conversion
    {
        // the value in upper-case hexadecimal digits
        public static string Hex(ushort number)
        {
            return number.ToString("X");
        }
    }
}
