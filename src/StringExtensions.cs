namespace Quasar.Common;

public static class StringExtensions
{
    /// <summary>
    /// Whether the string is null, empty or white space
    /// </summary>
    public static bool IsBlank(this string? value)
    {
        return string.IsNullOrWhiteSpace(value);
    }
}
