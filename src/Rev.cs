/// <summary>
/// Build metadata held as string constants: version parts, configuration name, revision and a short
/// hash.
/// </summary>
internal static class Rev
{
    public const string Major = "2";
    public const string Minor = "25";
    public const string Patch = "1";
    public const string Configuration = "dev";
    public const string Revision = "910";
    public const string Hash = "5422805";
}
