/// <summary>
/// Open steps; ContainerAdded and AddContainerRequestSend share 1, and ContainerAdding sits at
/// 1000.
/// </summary>
public enum ParcelOpenState
{
    Start = 0,
    ContainerAdding = 1000,
    ContainerAdded = 1,
    AddContainerRequestSend = 1,
    AddContainerStaff = 2,
    OpenParcelRequest = 3,
    ParcelItemsAdded = 4,
}
