/// <summary>
/// Esport stages in order, from NotInited through ReadyToComplite.
/// </summary>
public enum EsportState
{
    NotInited,
    SetupEsport,
    InProcess,
    ReadyToComplite,
}
