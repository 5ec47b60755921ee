// Stand-in for the obfuscator's string table: the hidden strings are not decoded.
// Each id gives a fixed token, "s" followed by the id read as an unsigned 32-bit number.
public static class StringDecryptor
{
    public static string GetString(int id)
    {
        return "s" + unchecked((uint)id);
    }
}
