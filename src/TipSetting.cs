/// <summary>
/// Serializable settings for one loading tip: id, priority, sprite id and display time. Its
/// localized text is fetched by appending the id to LOADING_TIP_, and Parse only returns a default
/// instance.
/// </summary>
[System.Serializable]
public class TipSetting
{
    public int id;
    public float priority;
    public int spriteId;
    public float timeToShowInSec;

    public TipSetting() { }
    public TipSetting(int id, float priority, int spriteId, float timeToShowInSec)
    {
        this.id = id;
        this.priority = priority;
        this.spriteId = spriteId;
        this.timeToShowInSec = timeToShowInSec;
    }

    public string LocalizedTips
    {
        get
        {
            return LocalizationProvider.GetString(StringKey.LOADING_TIP_ + id.ToString());
        }
    }

    public static TipSetting Parse()
    {
        return new TipSetting();
    }
}
