/*
 * Map border wall. Init sizes its RectTransform and BoxCollider2D from cell length and map size
 * for its WallType. Top and Bottom walls also tile decorative images along their length.
 * Collisions crash the snake with a large negative impact and count wall hits in RoundStats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WallObstacle : BaseFieldComponent
{
    public WallType WallType;
    public int width=32;
    public int height=32;

    [SerializeField] private float impactDamage = -10000f;

    [SerializeField] private BoxCollider2D boxCollider;
    [SerializeField] private Image thisWallImage;
    [SerializeField] private Image imagePrefab;
    public float prefabHeight=95;
    public float prefabWidth=384;

    public float imageOffestY=17;

    protected RectTransform rectTr;

    protected override void Awake()
    {
        // rectTr must be cached here before Init uses it.
        rectTr = GetComponent<RectTransform>();
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        Logger.Log(LogMode.Normal, LoggerLogType.Snake, "head crashed - wall");
        _head.Owner.HeadCrashed(DeadReason.CollisionObstacle, impactDamage, false);
        GameManager.Instance.RoundStats.WallCollisions++;
    }

    public void Init(float lenghtInPixels, Vector2 mapSize, List<Sprite> imagesToSetup, Sprite imageToShow)
    {
        thisWallImage.overrideSprite = imageToShow;

        switch (WallType)
        {
            case WallType.Top:
                // With 100 px cells, 10 columns and width 32, this gives 1064 × 127, reaching
                // width past both map edges; the next lines shift it left by width.
                rectTr.sizeDelta = new Vector2(lenghtInPixels * mapSize.x+width*2, height + prefabHeight);
                boxCollider.size = rectTr.sizeDelta;
                rectTr.position += new Vector3(-width, 0, 0);
                // A positive half-size offset makes the collider extend right and up from the
                // pivot.
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / 2);
                
                // Two images per column, so 10 columns give 20 tiles.
                SpawnImages((int)mapSize.x*2,imageOffestY, imagesToSetup);
                break;
            case WallType.Bottom:
                rectTr.sizeDelta = new Vector2(lenghtInPixels * mapSize.x+width*2, height);
                boxCollider.size = rectTr.sizeDelta;
                // The negative y offset extends the collider downward.
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / -2);
                // The map grows downward from the origin, so the bottom wall sits at minus the map
                // height.
                rectTr.position = new Vector3(-width, lenghtInPixels * mapSize.y * -1,0);
                // With the default sizes, the images sit at y = -(47.5 + 17) = -64.5.
                SpawnImages((int)mapSize.x * 2, (prefabHeight/2+imageOffestY)*-1, imagesToSetup);
                break;
            case WallType.Left:
                rectTr.sizeDelta = new Vector2(width, lenghtInPixels * mapSize.y );
                boxCollider.size = rectTr.sizeDelta;
                // No position is set here; the collider extends left and down from where the wall
                // already sits.
                boxCollider.offset = new Vector2(boxCollider.size.x / -2, boxCollider.size.y / -2);
                break;
            case WallType.Right:
                // Sits at the map's right edge and extends right and down.
                rectTr.position = new Vector3(lenghtInPixels * mapSize.x,0,0);
                rectTr.sizeDelta = new Vector2(width, lenghtInPixels * mapSize.y);
                boxCollider.size = rectTr.sizeDelta;
                boxCollider.offset = new Vector2(boxCollider.size.x / 2, boxCollider.size.y / -2);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Places count images side by side in rectTr, cycling through the sprites.
    /// </summary>
    private void SpawnImages(int count, float offset, List<Sprite> imagesToSetup)
    {
        int curIndex = 0;
        for (int i = 0; i < count; i++)
        {

            var imageInstance = Instantiate(imagePrefab, rectTr);
            imageInstance.rectTransform.sizeDelta = new Vector2(prefabWidth, prefabHeight);
            // With the default sizes, tile centres fall at x = 224, 608, 992 and so on, after the
            // wall's width inset.
            imageInstance.rectTransform.localPosition = new Vector3(prefabWidth * i+prefabWidth/2+width, offset, 0);
            if (imagesToSetup != null)
            {
                // With three sprites, images 0–5 use sprites 0, 1, 2, 0, 1, 2.
                imageInstance.overrideSprite = imagesToSetup[curIndex];
                curIndex++;
                if (curIndex >= imagesToSetup.Count)
                {
                    curIndex = 0;
                }
            }
            else
            {
                // Images are still spawned with the prefab sprite, and this is logged once per
                // image.
                Logger.LogError("null list to fill images");
            }
        }
    }
}
