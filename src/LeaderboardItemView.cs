/*
 * One row of a recycled leaderboard list. A scroll container assigns a model and position through
 * InvalidateModel, which places the row, activates it and fills in place, name, score and medal
 * sprite. Hide parks the row far off-screen instead of deactivating it. Height and Width are fixed
 * at 50 by 500 and also scale that off-screen offset.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardItemView : MonoBehaviour, IScrollRectElementModel<LeaderboardItemModel>
{
    /// <summary>
    /// Multiplier applied to the row size to push a hidden row out of view.
    /// </summary>
    private const float HideOffset = 3000f;

    [SerializeField]
    private Sprite firstPlaceSprite;
    [SerializeField]
    private Sprite secondPlaceSprite;
    [SerializeField]
    private Sprite thirdPlaceSprite;
    [SerializeField]
    private Sprite otherPlaceSprite;
    [SerializeField]
    private RectTransform cachedRectTransform;
    [SerializeField]
    private Image placeImage;
    [SerializeField]
    private Image playerImage;
    [SerializeField]
    private Image lineImage;
    [SerializeField]
    private TextMeshProUGUI placeText;
    [SerializeField]
    private TextMeshProUGUI nameText;
    [SerializeField]
    private TextMeshProUGUI scoreText;

    private LeaderboardItemModel leaderboardItemModel;
    /// <summary>
    /// Reused for localPosition; only x and y are ever written, so z stays 0.
    /// </summary>
    private Vector3 cachedPosition = new Vector3(0f, 0f, 0f);

    public float Height
    {
        get
        {
            return 50f;
        }
    }

    public float Width
    {
        get
        {
            return 500f;
        }
    }

    public GameObject GameObject
    {
        get
        {
            return base.gameObject;
        }
    }

    public LeaderboardItemModel GetModel
    {
        get
        {
            return this.leaderboardItemModel;
        }
    }

    public void Hide()
    {
        // With Width 500 and Height 50 this puts the row at (-1500000, -150000) while it stays
        // active.
        this.cachedPosition.x = -this.Width * HideOffset;
        this.cachedPosition.y = -this.Height * HideOffset;
        this.cachedRectTransform.localPosition = this.cachedPosition;
    }

    public void InvalidateModel(LeaderboardItemModel _newModel, float _newXPosition, float _newYPosition)
    {
        this.leaderboardItemModel = _newModel;
        this.cachedPosition.x = _newXPosition;
        this.cachedPosition.y = _newYPosition;
        this.cachedRectTransform.localPosition = this.cachedPosition;
        // Scale is reset to one each time the row is reused.
        this.cachedRectTransform.localScale = Vector3.one;
        base.gameObject.SetActive(true);
        this.UpdateUI();
    }

    private void UpdateUI()
    {
        // A null model leaves the row's text and images as they were.
        if (this.leaderboardItemModel != null)
        {
            this.SetupPlaceImage();
            this.placeText.text = string.Format("{0}.", this.leaderboardItemModel.Position);
            this.nameText.text = (string.IsNullOrEmpty(this.leaderboardItemModel.Name) ? "Unknown" : this.leaderboardItemModel.Name);
            this.scoreText.text = this.leaderboardItemModel.Score.ToString();

            // The current player's row gets the player marker and a green name with no separator
            // line. Other rows use white text and show the line only when the model asks for it.
            if (this.leaderboardItemModel.IsCurrentPlayer)
            {
                this.playerImage.enabled = true;
                this.lineImage.enabled = false;
                this.nameText.color = Color.green;
            }
            else
            {
                this.nameText.color = Color.white;
                this.playerImage.enabled = false;
                this.lineImage.enabled = this.leaderboardItemModel.ShowLine;
            }
        }
    }

    private void SetupPlaceImage()
    {
        // Without a place image nothing changes. Positions 1 to 3 get their own sprite, and every
        // other position, including 0 or negative, gets the shared one.
        if (this.placeImage != null)
        {
            if (this.leaderboardItemModel.Position == 1)
            {
                this.placeImage.sprite = this.firstPlaceSprite;
            }
            else if (this.leaderboardItemModel.Position == 2)
            {
                this.placeImage.sprite = this.secondPlaceSprite;
            }
            else if (this.leaderboardItemModel.Position == 3)
            {
                this.placeImage.sprite = this.thirdPlaceSprite;
            }
            else
            {
                this.placeImage.sprite = this.otherPlaceSprite;
            }
        }
    }
}
