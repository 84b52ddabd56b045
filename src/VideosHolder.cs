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
				RSSVideoModel content = videos[i];
				try
				{
					// Unparseable dates become DateTime.MinValue, so those videos sort to the end.
					content.publishedAtDateTime = System.Convert.ToDateTime(content.publishedAt);
				}
				catch (Exception)
				{
					content.publishedAtDateTime = DateTime.MinValue;
				}
			}
			// The parameters are swapped, so the list is sorted newest first.
			videos.Sort((RSSVideoModel y, RSSVideoModel x) => { return x.publishedAtDateTime.CompareTo(y.publishedAtDateTime); });
		}
	}
}
