using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens, stacks and closes the panels. Lives on the UI canvas and outlives scene loads together
/// with the panels it holds as children. Full-screen panels replace one another: showing one hides
/// the previous, closing it shows the previous again; overlays stay on top of whatever is there.
/// </summary>
public class ScreenController : MonoBehaviour
{
    public static ScreenController Instance { get; private set; }

    /// <summary>
    /// Open panels, bottom first; the last one is the top.
    /// </summary>
    private readonly List<BasePanel> panels = new List<BasePanel>();
    private readonly HashSet<BasePanel> fullScreenPanels = new HashSet<BasePanel>();
    /// <summary>
    /// Made by GetPanel before anyone showed them; Show takes them from here.
    /// </summary>
    private readonly List<BasePanel> preparedPanels = new List<BasePanel>();
    private bool closingAll;

    private RectTransform Root
    {
        get { return (RectTransform)transform; }
    }

    /// <summary>
    /// Canvas size, in the units of GetRectInCanvas.
    /// </summary>
    public float Width
    {
        get { return Root.rect.width; }
    }

    public float Height
    {
        get { return Root.rect.height; }
    }

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(transform.root.gameObject);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Back and Enter go to the top panel.
    /// </summary>
    private void Update()
    {
        BasePanel top = GetTop();
        if (top == null)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            top.CloseByInputButton();
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            top.OnEnterDown();
        }
    }

    /// <summary>
    /// Puts the panel on top and shows it: the open instance when there is one, else a new one
    /// from the prefab "Panels/{T}". A full-screen panel hides the full-screen panel under it.
    /// </summary>
    public T Show<T>(bool _fullScreen = false) where T : BasePanel
    {
        T panel = GetExistPanel<T>();
        if (panel != null)
        {
            panels.Remove(panel);
        }
        else
        {
            panel = Find<T>(preparedPanels, true);
            if (panel == null)
            {
                panel = Create<T>();
            }
        }

        if (_fullScreen)
        {
            BasePanel previous = GetTopFullScreen();
            if (previous != null && previous.IsShown)
            {
                previous.Hide();
            }
            fullScreenPanels.Add(panel);
        }
        else
        {
            fullScreenPanels.Remove(panel);
        }

        panels.Add(panel);
        panel.transform.SetAsLastSibling();
        if (!panel.IsShown)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.UI, "show ", typeof(T).Name);
            panel.Show();
        }
        return panel;
    }

    /// <summary>
    /// The open panel of exactly that type (an InputPopupPanel is no ConfirmPopupPanel here), or
    /// null.
    /// </summary>
    public T GetExistPanel<T>() where T : BasePanel
    {
        return Find<T>(panels, false);
    }

    /// <summary>
    /// Never null: the open panel, or one made hidden that a later Show will use.
    /// </summary>
    public T GetPanel<T>() where T : BasePanel
    {
        T panel = GetExistPanel<T>();
        if (panel != null)
        {
            return panel;
        }
        panel = Find<T>(preparedPanels, false);
        if (panel != null)
        {
            return panel;
        }
        panel = Create<T>();
        panel.gameObject.SetActive(false);
        preparedPanels.Add(panel);
        return panel;
    }

    public BasePanel GetTop()
    {
        return panels.Count > 0 ? panels[panels.Count - 1] : null;
    }

    /// <summary>
    /// Closes every panel but the city map, which is shown again if it was covered.
    /// </summary>
    public void CloseAll()
    {
        bool wasClosingAll = closingAll;
        closingAll = true;
        BasePanel[] open = panels.ToArray();
        for (int i = open.Length - 1; i >= 0; i--)
        {
            if (!(open[i] is CityMapPanel) && panels.Contains(open[i]))
            {
                open[i].Close();
            }
        }
        // A Close override that skips base.Close still leaves.
        for (int i = panels.Count - 1; i >= 0; i--)
        {
            if (i < panels.Count && !(panels[i] is CityMapPanel))
            {
                Close(panels[i]);
            }
        }
        closingAll = wasClosingAll;

        CityMapPanel cityMap = GetExistPanel<CityMapPanel>();
        if (!closingAll && cityMap != null && !cityMap.IsShown)
        {
            cityMap.Show();
        }
    }

    /// <summary>
    /// Takes the panel off the stack, hides and destroys it; a closed full-screen panel brings the
    /// previous one back. False when the panel was not open. Called by BasePanel.Close.
    /// </summary>
    public bool Close(BasePanel _panel)
    {
        if (!panels.Remove(_panel))
        {
            if (preparedPanels.Remove(_panel))
            {
                Destroy(_panel.gameObject);
            }
            return false;
        }
        bool wasFullScreen = fullScreenPanels.Remove(_panel);
        if (_panel.IsShown)
        {
            _panel.Hide();
        }
        Destroy(_panel.gameObject);

        if (wasFullScreen && !closingAll)
        {
            BasePanel previous = GetTopFullScreen();
            if (previous != null && !previous.IsShown)
            {
                previous.Show();
            }
        }
        return true;
    }

    /// <summary>
    /// Centre of the rect in canvas units, origin at the canvas' bottom-left corner (the space of
    /// Width and Height).
    /// </summary>
    public Vector2 GetRectInCanvas(RectTransform _rectTransform)
    {
        Vector3 world = _rectTransform.TransformPoint(_rectTransform.rect.center);
        Vector2 local = Root.InverseTransformPoint(world);
        return local - Root.rect.min;
    }

    private BasePanel GetTopFullScreen()
    {
        for (int i = panels.Count - 1; i >= 0; i--)
        {
            if (fullScreenPanels.Contains(panels[i]))
            {
                return panels[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Highest panel of exactly type T in the list, taken out of it when _take is set.
    /// </summary>
    private static T Find<T>(List<BasePanel> _list, bool _take) where T : BasePanel
    {
        for (int i = _list.Count - 1; i >= 0; i--)
        {
            if (_list[i] != null && _list[i].GetType() == typeof(T))
            {
                T panel = (T)_list[i];
                if (_take)
                {
                    _list.RemoveAt(i);
                }
                return panel;
            }
        }
        return null;
    }

    private T Create<T>() where T : BasePanel
    {
        GameObject panelObject = Instantiate(ResourcesManager.GetPanel(typeof(T).Name), transform);
        panelObject.name = typeof(T).Name;
        return panelObject.GetComponent<T>();
    }
}
