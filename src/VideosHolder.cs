using System;
using System.Collections.Generic;
using UnityEngine;

public class VideosHolder 
{
	public List<RSSVideoModel> videos;
	public void SortByDateTime()
	{
		if (videos != null && videos.Count > 0)
		{
			for (int i = 0; i < videos.Count; i++)
			{
				RSSVideoModel video = videos[i];
				try
				{
					// Unparseable dates become DateTime.MinValue, so those videos sort to the end.
					video.publishedAtDateTime = System.Convert.ToDateTime(video.publishedAt);
				}
				catch (Exception)
				{
					video.publishedAtDateTime = DateTime.MinValue;
				}
			}
			// The second date is compared with the first, so the list is sorted newest first.
			videos.Sort((RSSVideoModel first, RSSVideoModel second) => { return second.publishedAtDateTime.CompareTo(first.publishedAtDateTime); });
		}
	}
}
