/// <summary>
/// Holds one process-wide static flag that starts false by default.
/// </summary>
public class ExtractorState
{
    internal static bool Initialized;
}
