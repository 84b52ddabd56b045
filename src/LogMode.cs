/// <summary>
/// Log severity levels, rising from Normal at 0 to Error at 2.
/// </summary>
public enum LogMode
{
    Normal,
    Warning,
    Error
}
