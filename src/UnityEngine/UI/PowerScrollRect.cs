/*
 * ScrollRect that sizes its content to at least 96% of the viewport, loads scroll sensitivity from
 * PlayerPrefs and tracks drag state. Awake caches its own RectTransform and the content's grid,
 * which Start and Refresh depend on. Refresh first moves the content far along each enabled axis,
 * then IRefresh waits two frames, sets scrollbar visibility, grid alignment and the content
 * position, and one frame later starts the coroutine that sets content z to 0.01.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class PowerScrollRect : ScrollRect
    {
        /// <summary>
        /// PlayerPrefs key for scroll sensitivity; when the key is missing, Start falls back to
        /// DEFAULT_SCROLL_SENSITIVITY, which is 100.
        /// </summary>
        public const string SENSETIVITY = "@#!sensitivity";

        RectTransform localRect;

        /// <summary>
        /// This is null when the content has no GridLayoutGroup; Refresh checks for that before the
        /// reposition calls.
        /// </summary>
        GridLayoutGroup grid;

        LayoutElement layout;

        /// <summary>
        /// This turns true on the first drag event, not on begin-drag, and turns false in
        /// OnEndDrag.
        /// </summary>
        public bool isDraggingScroll = false;

        /// <summary>
        /// Stored by Refresh and read by IRefresh only when the content fits horizontally.
        /// </summary>
        bool _setGridAlignmentMiddleCenter = true;

        protected override void Awake()
        {
            base.Awake();
            localRect = (RectTransform)base.transform;
            grid = content.GetComponent<GridLayoutGroup>();

        }

        protected override void Start()
        {
            base.Start();
            layout = content.GetComponent<LayoutElement>();
            if (layout == null)
            {
                layout = content.gameObject.AddComponent<LayoutElement>();
            }
            // With a 500x300 viewport, the minimum content size is 480x288.
            layout.minWidth = localRect.rect.width * 0.96f;
            layout.minHeight = localRect.rect.height * 0.96f;

            base.scrollSensitivity = PlayerPrefs.GetFloat(SENSETIVITY, PublicVariables.DEFAULT_SCROLL_SENSITIVITY);

        }

        public void RepositionGridHorizontal()
        {
            // With cell width 100, 4 children and a 500-wide viewport, x = 100*4*10+500 = 4500.
            content.localPosition = new Vector3(grid.cellSize.x * grid.transform.childCount * 10f + localRect.rect.width, 0f, 0f);
        }


        public void RepositionGridVertical()
        {
            content.localPosition = new Vector3(0f, -(grid.cellSize.y * grid.transform.childCount * 10f + localRect.rect.height), 0f);
        }

        public void Refresh(bool setGridAlignmentMiddleCenter = true)
        {
            _setGridAlignmentMiddleCenter = setGridAlignmentMiddleCenter;
            if (horizontal && grid != null)
            {
                RepositionGridHorizontal();
            }
            if (vertical && grid != null)
            {
                RepositionGridVertical();
            }
            StartCoroutine(IRefresh());
        }

        public void RefreshScrollbar()
        {
            StartCoroutine(IRefreshScrollbar());
        }

        IEnumerator IRefreshScrollbar()
        {
            yield return null;
            content.localPosition = new Vector3(content.localPosition.x, content.localPosition.y, .01f);
        }
        IEnumerator IRefresh()
        {
            // Waits two frames before measuring the content against the viewport.
            yield return null;


            yield return null;
            if (horizontal)
            {
                // When the content is wider than the viewport, the scrollbar is shown and the grid
                // is aligned to UpperLeft; otherwise the scrollbar is hidden and the flag picks
                // the alignment.
                if (localRect.rect.width < content.rect.width)
                {
                    if (horizontalScrollbar)
                    {
                        horizontalScrollbar.gameObject.SetActive(true);
                    }
                    if (grid != null)
                    {
                        grid.childAlignment = TextAnchor.UpperLeft;
                    }


                }
                else
                {
                    if (horizontalScrollbar)
                    {
                        horizontalScrollbar.gameObject.SetActive(false);
                    }

                    if (grid)
                    {
                        if (_setGridAlignmentMiddleCenter)
                        {
                            grid.childAlignment = TextAnchor.MiddleCenter;
                        }
                        else
                        {
                            grid.childAlignment = TextAnchor.UpperLeft;
                        }
                    }

                }
                // With content 800 wide and viewport 500, x = 400+750 = 1150.
                content.localPosition = new Vector3(content.rect.width / 2f + localRect.rect.width * 1.5f, 0f, 0f);

            }
            if (vertical)
            {
                if (verticalScrollbar)
                {
                    // The scrollbar is visible only while the content is taller than the viewport.
                    verticalScrollbar.gameObject.SetActive(content.rect.height > localRect.rect.height);
                }

                content.localPosition = new Vector3(0f, -(content.rect.height / 2f + localRect.rect.height * 1.5f), 0f);
            }
            yield return null;

            RefreshScrollbar();


        }



        public override void OnDrag(PointerEventData eventData)
        {
            isDraggingScroll = true;
            base.OnDrag(eventData);
        }

        public override void OnEndDrag(PointerEventData eventData)
        {
            isDraggingScroll = false;
            base.OnEndDrag(eventData);
        }





    }
}
