/// <summary>
/// Contract for a named account link that can connect, load saved progress, or unlink.
/// </summary>
public interface IAccounManager
{
    string Name { get; }

    void StartConnect();

    void LoadProgressFromAccount();

    void Unlink();
}
