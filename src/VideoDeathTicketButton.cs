/// <summary>
/// Offers a revive by watching a rewarded ad. A click shows the ad when one is ready, or a popup
/// when none is. The ad's success and error callbacks only raise flags, and Update turns those
/// flags into a callback with true or an error popup on a later frame. The button is hidden once
/// the character's video reduction has been used.
/// </summary>
public class VideoDeathTicketButton : BaseTicketButton
{
    private bool processCallback;
    private bool processErrorCallback;

    public VideoDeathTicketButton()
    {
    }
    protected override void Update()
    {
        base.Update();
        this.ProcessVideoCallbacks();
    }

    public override void OnTicketButtonClick()
    {
        base.OnTicketButtonClick();
        // Leftover flags from an earlier ad are dropped before a new one starts.
        this.processCallback = false;
        this.processErrorCallback = false;

        if (AdsManager.RewardedVideoReady)
        {
            AdsManager.ShowRewardedVideo(new Callbacks.StringCallback(this.OnVideoError), new Callbacks.EmptyCallback(this.OnVideoShowed));
        }
        else if (AdsManager.RewardedVideoReady)
        {
            AdsManager.ShowRewardedVideo(new Callbacks.StringCallback(this.OnVideoError), new Callbacks.EmptyCallback(this.OnVideoShowed));
        }
        else
        {
            MainController.ShowConfirmPopup(StringKey.NO_VIDEO_REWARD_TITLE, StringKey.NO_VIDEO_REWARD_DESCRIPTION);
        }
    }

    protected override void UpdateUI()
    {
        base.gameObject.SetActive(!this.characterModel.VideoReductionUsed);
    }

    private void OnVideoShowed()
    {
        this.processCallback = true;
    }

    private void OnVideoError(string _msg)
    {
        this.processErrorCallback = true;
    }

    private void ProcessVideoCallbacks()
    {
        if (this.processCallback)
        {
            // Each flag is cleared before acting, so each result is handled once.
            this.processCallback = false;

            if (this.ticketTypeCallback != null)
            {
                this.ticketTypeCallback(true);
            }
        }
        if (this.processErrorCallback)
        {
            this.processErrorCallback = false;
            MainController.ShowConfirmPopup(StringKey.VIDEO_ERROR_TITLE, StringKey.VIDEO_ERROR_DESCRIPTION);
        }
    }
}
