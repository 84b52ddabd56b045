/*
 * One video entry in a feed. Init fills in the titles and starts downloading the thumbnail, Update
 * rewrites the age text every frame, and a click raises VideoViewedEvent and opens the video's
 * link. The background and content are switched off while Unity reports the card as invisible.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class RSSVideoCard : MonoBehaviour
{

	[SerializeField] private TextMeshProUGUI channelTitle;
	[SerializeField] private TextMeshProUGUI videoTitle;
	[SerializeField] private TextMeshProUGUI timeText;
	[SerializeField] private RawImage ravImage;
	[SerializeField] private Image bgImage;

	[SerializeField] private GameObject content;

	private RSSVideoModel modelToInit;

	public void Init(RSSVideoModel _modelToInit)
	{
		modelToInit = _modelToInit;
		UpdateUI();
	}

	public void OnButtonClick()
	{
		// Requires Init first, because the link comes from the stored model.
		SoundsPlayer.Instance.OnButtonClick();
		EventsSystem.ProccessEvent(new VideoViewedEvent());
		Application.OpenURL(modelToInit.OpenURL);
	}
	
	private void UpdateUI()
	{
		videoTitle.text = modelToInit.videoTitle;
		channelTitle.text = modelToInit.channelTitle;
		StartCoroutine(LoadImageIntoTexture(modelToInit.thumbnail));
	}

	private void Update()
	{
		if (modelToInit != null && timeText != null)
		{
			var difTime = DateTime.UtcNow - modelToInit.publishedAtDateTime;
			// An age of one hour or more shows days and hours followed by the "ago" text; a
			// younger video, such as one 45 minutes old, shows the "recently" text.
			if (difTime.Days > 0 | difTime.Hours > 0)
			{
				timeText.text =  $"{TimeUtil.StringTimeFromSpanDayHour(difTime)} {LocalizationProvider.GetString(StringKey.AGO)}";
			}
			else
			{
				timeText.text = LocalizationProvider.GetString(StringKey.RECENTLY);
			}
		}
	}
	
	private IEnumerator LoadImageIntoTexture(string url) 
	{
		// A 4 by 4 placeholder; LoadImageIntoTexture resizes it and fills it with the downloaded
		// image.
		Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
		WWW www = new WWW(url);
		yield return www;
		
		// Copy the texture from the WWW object to your texture
		www.LoadImageIntoTexture(tex);
		ravImage.texture = tex;
	}

	private void OnBecameVisible()
	{
		SetVisible(true);
	}

	private void OnBecameInvisible()
	{
		SetVisible(false);
	}

	private void SetVisible(bool _visible)
	{
		bgImage.enabled = _visible;
		content.SetActive(_visible);
	}
}
