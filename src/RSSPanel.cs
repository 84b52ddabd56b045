/*
 * Shows a grid of video cards built from remote title data. Init shows a loading indicator, shows
 * or hides the replay objects according to recording support, sets the grid's constraint count for
 * the current orientation, and then requests the title data. On success it parses the JSON stored
 * under one key into a VideosHolder, sorts it and clones a template card once per video. On
 * failure it shows a connection popup that reruns Init. Cards created earlier are destroyed before
 * a new set is built.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class RSSPanel : BasePanel
{
    [SerializeField]
    private GameObject showReplayGameObjects;
    [SerializeField]
    private GridLayoutGroup contentLayoutGroup;
    [SerializeField]
    private AnimationLoadingText loadingText;
    [SerializeField]
    private RectTransform contentGrid;
    [SerializeField]
    private RSSVideoCard mainCard;
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private TextMeshProUGUI noVideosText;

    private VideosHolder videosHolder;
    /// <summary>
    /// Holds every clone made from mainCard. AddVideoCards destroys and clears these before
    /// building again, so a repeated load replaces the cards instead of adding more.
    /// </summary>
    private List<RSSVideoCard> addedCards = new List<RSSVideoCard>();

    public void Init()
    {
        loadingText.ShowLoading();
        this.showReplayGameObjects.SetActive(EveryplayWraper.Instance.RecordIsSuported);
        UpdateGrid(UIRoot.Instance.CurrentOrientation);
        AccountManager.LoadRssTheatre(delegate (PlayFab.ClientModels.GetTitleDataResult result) 
        {
            // The success path hides the indicator before any checks, so every outcome below
            // leaves it hidden.
            loadingText.HideLoading();
            string resultData = string.Empty;
            // If the key is absent, nothing else happens: no cards are built and the no-videos
            // text is not set.
            if (result.Data.TryGetValue("RSSTheater", out resultData))
            {
                if (string.IsNullOrEmpty(resultData))
                {
                    NoVideos();
                    return;
                }
                try 
                {
                    // A parse error, or a null videos list (reading Count on null throws), falls
                    // through to the catch and shows the no-videos text.
                    videosHolder = JsonUtility.FromJson<VideosHolder>(resultData);
                    if (videosHolder.videos.Count == 0)
                    {
                        NoVideos();
                        return;
                    }
                    // The list is sorted before the cards are created, so the order of cards in
                    // the grid follows the sort.
                    videosHolder.SortByDateTime();
                    AddVideoCards(videosHolder);
                }
                catch(Exception ex)
                {
                    NoVideos();
                    Debug.Log(ex.StackTrace);
                }
            }
        }, delegate (PlayFab.PlayFabError _error) 
        {
            Debug.LogError("LoadRssTheatre load fail, ShowBadConnectionPopup");
            loadingText.HideLoading();
            // The retry callback is Init itself, so a retry repeats the whole sequence, including
            // the loading indicator and the grid update.
            MainController.ShowBadConnectionPopup(new Callbacks.EmptyCallback(this.Init));
        });
    }

    public void AddVideoCards(VideosHolder _videosHolder)
    {
        if (addedCards.Count > 0)
        {
            foreach (var card in addedCards)
            {
                Destroy(card.gameObject);
            }
            addedCards.Clear();
        }

        foreach (RSSVideoModel model in _videosHolder.videos)
        {
            var card = Instantiate(mainCard, contentGrid);
            // Each clone is activated explicitly, so it is shown whatever the template's own
            // active state is.
            card.gameObject.SetActive(true);
            card.Init(model);
            addedCards.Add(card);
        }
        // The scroll reset runs as a coroutine so it can wait one frame after the cards are added.
        StartCoroutine(RepositionGrid());
    }

    IEnumerator RepositionGrid()
    {
        // Waiting one frame lets the layout group size the new content. A vertical normalized
        // position of 1 is the top of the scroll view.
        yield return null;
        scrollRect.verticalNormalizedPosition = 1;
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        UpdateGrid(_newOrientatio);
    }

    /// <summary>
    /// Landscape, and any orientation not listed, uses a constraint count of 2. Portrait uses 1.
    /// </summary>
    private void UpdateGrid(Orientation _orientatio)
    {
        switch (_orientatio)
        {
            case Orientation.Landscape:
            default:
                contentLayoutGroup.constraintCount = 2;
                break;
            case Orientation.Portrait:
                contentLayoutGroup.constraintCount = 1;
                break;
        }
    }

    public void OnReplaysButtonClick()
    {
        EveryplayWraper.Instance.ShowLastFeed();
    }

    /// <summary>
    /// Only the text is set here; its visibility is not changed.
    /// </summary>
    private void NoVideos()
    {
        noVideosText.text = "No videos, try again later";
    }
}
