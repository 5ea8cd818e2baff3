/// <summary>
/// Declares an empty class with no members, so it holds no state and has no behavior.
/// </summary>
public class SMInfoHelperMetro
{
}
