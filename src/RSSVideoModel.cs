using System;

/// <summary>
/// A video of the theatre feed, as read from title data JSON.
/// </summary>
[Serializable]
public class RSSVideoModel
{
    public string videoTitle;
    public string channelTitle;
    /// <summary>
    /// Image URL.
    /// </summary>
    public string thumbnail;
    public string OpenURL;
    /// <summary>
    /// Date text; parsed into publishedAtDateTime by VideosHolder.SortByDateTime.
    /// </summary>
    public string publishedAt;
    [NonSerialized]
    public DateTime publishedAtDateTime;
}
