/*
 * Shows a paged, sortable grid of the player's characters, reports the picked one through a
 * callback and then closes. InitSelector or PrepareTutorial stores the callback and the character
 * list, rebuilds both dropdowns, wires their listeners and then fills the grid. Picking an
 * ordering rebuilds the category dropdown, and picking a category updates the sort settings and
 * rebuilds the grid. The ordering index and the category text for each ordering are kept in static
 * fields, so the next panel opened in the session starts from the last choice. The scroll layout
 * and the page count are reapplied when the screen orientation changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ActorSelectPanel : BasePanel
{
    /// <summary>
    /// Cards per scroll page; the page count is the item count divided by this, rounded up.
    /// </summary>
    private const int ITEM_PER_PAGE = 4;
    /// <summary>
    /// Last ordering index picked, shared by every instance of the panel and restored by
    /// InitSelector.
    /// </summary>
    private static int orderDefault = 0;
    /// <summary>
    /// Last category option text chosen for each ordering, indexed by the ordering's enum value; an
    /// empty entry means nothing has been chosen yet for that ordering.
    /// </summary>
    private static List<string> categoryDefault = new List<string>();

    private readonly string OrderByStringPrefix = "ACTOR_ORDER_BY_";

    [SerializeField] private ScrollRectExtentionActorModel scrollRectExtentionActorModel;
    [SerializeField] protected HorizontalScrollSnap horizontalScrollSnap;
    [SerializeField] private GridLayoutGroup paginatorObject;
    [SerializeField] private int landscapePagesPerRow = 56;
    [SerializeField] private int portraitPagesPerRow = 28;
    [SerializeField] private Dropdown orderByDropdown;
    [SerializeField] private Dropdown categoryDropdown;

    /// <summary>
    /// Sort settings handed to ActorsSelectionSorter, rewritten by the dropdown handlers before
    /// each rebuild.
    /// </summary>
    private ActorOrderBySettings orderBySettings = new ActorOrderBySettings();
    private Callbacks.InventoryCharacterCardItemCallback selectedModelCallback;
    private List<CharacterCardItemModel> itemsList;
    /// <summary>
    /// Characters that raise the squad bonus; their cards are highlighted and the sorter places
    /// them ahead of all others.
    /// </summary>
    private HashSet<CharacterModel> squadCharacterMatchWithGoodSquadBonus;
    private List<CharacterModel> availableCharaters;

    /// <summary>
    /// Gives categoryDefault one empty slot per ordering value, so it can be indexed by any
    /// ordering.
    /// </summary>
    static ActorSelectPanel()
    {
        for (int i = 0; i < System.Enum.GetNames(typeof(ActorOrderBySettings.ActorOrderBy)).Length; i++)
        {
            categoryDefault.Add(string.Empty);
        }
    }

    public SelectCharacterCardItem GetCorrectCharacter(int index)
    {
        return scrollRectExtentionActorModel.UIElementList[index];
    }

    public override void Close()
    {
        base.Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    //tutorial guide method
    public void PrepareTutorial(ActorRarity rarity, Callbacks.InventoryCharacterCardItemCallback _selectedModelCallback, List<CharacterModel> _playerCharacters)
    {
        // The full list is used with an empty highlight set, so no character is filtered out and
        // no card is highlighted.
        selectedModelCallback = _selectedModelCallback;
        availableCharaters = _playerCharacters;
        squadCharacterMatchWithGoodSquadBonus = new HashSet<CharacterModel>();

        SetupControlElements();

        // A dropdown raises onValueChanged only when its value changes, so this reaches
        // OnOrderBySelected only if Rarity was not already selected; UpdateItems below fills the
        // grid either way.
        orderByDropdown.value = (int)ActorOrderBySettings.ActorOrderBy.Rarity;
        categoryDropdown.value = 0;

        UpdateItems(true);
    }

    public void InitSelector(Callbacks.InventoryCharacterCardItemCallback _selectedModelCallback, List<CharacterModel> _playerCharacters, List<CharacterModel> _selectedCharacters, bool showExclude = true)
    {
        selectedModelCallback = _selectedModelCallback;
        squadCharacterMatchWithGoodSquadBonus = new HashSet<CharacterModel>(SettingsProvider.Instance.SquadsBonus.GetCharactersThatIncreaseSquadBonusMatching(_playerCharacters, _selectedCharacters));
        // Drops any character whose ID matches one already selected, so characters already chosen
        // are not offered again.
        availableCharaters = _playerCharacters.Where(x => !_selectedCharacters.Exists(y => y.ID == x.ID)).ToList();

        SetupControlElements();

        // Restores the ordering last chosen in any instance; the handler runs only if this differs
        // from the current value.
        orderByDropdown.value = orderDefault;

        UpdateItems(showExclude);
    }

    private void SetupControlElements()
    {
        SetupOrderByDropdown();
        SetupCategoryDropdown();

        // Listeners are removed before being added again, so each Init call leaves a single
        // handler for each change.
        orderByDropdown.onValueChanged.RemoveListener(OnOrderBySelected);
        categoryDropdown.onValueChanged.RemoveListener(OnCategorySelected);
        orderByDropdown.onValueChanged.AddListener(OnOrderBySelected);
        categoryDropdown.onValueChanged.AddListener(OnCategorySelected);
    }

    private void SetupOrderByDropdown()
    {
        orderByDropdown.ClearOptions();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        // Options follow enum value order, which lets OnOrderBySelected cast the dropdown index
        // straight back to ActorOrderBy.
        foreach (string name in System.Enum.GetNames(typeof(ActorOrderBySettings.ActorOrderBy)))
        {
            // The upper-cased enum name is appended to the prefix to form the localization key, so
            // Rarity looks up ACTOR_ORDER_BY_RARITY.
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(string.Format("{0}{1}", OrderByStringPrefix, name.ToUpper()))));
        }
        orderByDropdown.AddOptions(options);
    }

    private void SetupCategoryDropdown()
    {
        categoryDropdown.ClearOptions();
        List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
        if(orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Class)
        {
            // For Class ordering the options are the distinct category names of the available
            // characters, and the first one becomes the selected class until another is picked.
            options = availableCharaters.Select(x => x.SettingsActorModel.GetCategoryName()).Distinct().Select(x => new Dropdown.OptionData(x)).ToList();
            if(options.Count > 0)
            {
                orderBySettings.ClassSelected = options[0].text;
            }
        }
        else if(orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Type)
        {
            // Option 0 is influencers and option 1 non-influencers; OnCategorySelected turns index
            // 1 into Descending = true, which the sorter reads as non-influencers first.
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_INFLUENCER)));
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_NONINFLUENCER)));
        }
        else
        {
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_ASCENDING)));
            options.Add(new Dropdown.OptionData(LocalizationProvider.GetString(StringKey.ACTOR_FILTER_DESCENDING)));
            // Name, Level and Rarity share the ascending/descending pair, and the direction is
            // reset to ascending before the stored default is reapplied.
            orderBySettings.Descending = false;
        }
        categoryDropdown.AddOptions(options);
        SelectDefaultCategoryValue();
    }

    private void SelectDefaultCategoryValue()
    {
        int orderByIndex = (int)orderBySettings.OrderBy;
        if (string.IsNullOrEmpty(categoryDefault[orderByIndex]))
        {
            // With no stored choice, Rarity and Level start at option 1 (descending) and the other
            // orderings at option 0.
            if(orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Rarity ||
               orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Level)
            {
                categoryDropdown.value = 1;
            }
            else
            {
                categoryDropdown.value = 0;
                // Called directly because setting the value to 0 raises no event when 0 is already
                // selected.
                OnCategorySelected(0);
            }
        }
        else
        {
            //find default if any or default to 0
            int found = categoryDropdown.options.FindIndex(x => x.text == categoryDefault[orderByIndex]);
            if(found >= 0)
            {
                // The setter raises no event when the value is unchanged, so the handler is called
                // here to apply the stored choice anyway.
                if(categoryDropdown.value == found)
                {
                    OnCategorySelected(found);
                }
                categoryDropdown.value = found;
            }
            else
            {
                categoryDropdown.value = 0;
                OnCategorySelected(0);
            }
        }
    }

    private void UpdateItems(bool showExclude = true)
    {
        itemsList = new List<CharacterCardItemModel>();
        // A leading null entry fills the first card; if that card is chosen, OnModelSelected
        // passes a null character to the callback.
        itemsList.Add(null);
        AddActorsListToElementList(itemsList, availableCharaters, showExclude);

        SetupScrollRect(UIRoot.Instance.CurrentOrientation);
        scrollRectExtentionActorModel.SetupListOfModels(itemsList);
        List<SelectCharacterCardItem> cardElements = scrollRectExtentionActorModel.UIElementList;
        for (int i = 0; i < cardElements.Count; i++)
        {
            SelectCharacterCardItem selectCharacterCardItem = cardElements[i];
            // Every card gets the same death-ticket and selection handlers, with null as the first
            // argument.
            selectCharacterCardItem.InitElement(null, new Callbacks.InventoryCharacterTicketCallback(OnUseDeathTicket), new Callbacks.CharacterCardModelCallback(OnModelSelected));
        }
        // Example: 9 characters plus the null entry give 10 items, and ceil(10 / 4) = 3 pages.
        int page = Mathf.CeilToInt((float)itemsList.Count / ITEM_PER_PAGE);
        horizontalScrollSnap.Init(page, 0);
    }

    private void OnUseDeathTicket(CharacterModel _character, bool videoReduce)
    {
        SoundsPlayer.Instance.OnButtonClick();
        InventoryManager.RestoreDeathCharacter(_character, videoReduce);
    }

    private void AddActorsListToElementList(List<CharacterCardItemModel> itemsList, List<CharacterModel> _characterList, bool showExclude)
    {
        // Without showExclude this list stays empty and no card is marked as busy in another
        // battle.
        List<string> exclude = new List<string>();
        if (showExclude)
        {
            exclude = PlayerData.Instance.DataModel.ESports.GetSelectedCharacters(false, string.Empty);
        }

        // SortList returns a new list, so reassigning the parameter leaves the panel's own list in
        // its original order.
        _characterList = ActorsSelectionSorter.SortList(_characterList, squadCharacterMatchWithGoodSquadBonus, orderBySettings);
        for (int i = 0; i < _characterList.Count; i++)
        {
            CharacterModel characterModel = _characterList[i];
            string saveId = characterModel.ID;
            CharacterCardItemModel characterCardItemModel = new CharacterCardItemModel
            {
                characterModel = characterModel,
                isHighlighted = squadCharacterMatchWithGoodSquadBonus.Contains(characterModel)
            };
            if (exclude.Contains(saveId))
            {
                characterCardItemModel.isSelectInOtherBattle = true;
            }
            itemsList.Add(characterCardItemModel);
        }
    }

    private void OnModelSelected(CharacterCardItemModel _selectedModel)
    {
        // The panel closes before the callback runs, and a null model reaches the callback as a
        // null character.
        Close();
        if (selectedModelCallback != null)
        {
            CharacterModel selectedCharacter = null;
            if (_selectedModel != null)
            {
                selectedCharacter = _selectedModel.characterModel;
            }
            selectedModelCallback(selectedCharacter);
        }
    }

    //controls callbacks
    public void OnPrevElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        horizontalScrollSnap.PreviousScreen();
    }

    public void OnNextElementClicked()
    {
        SoundsPlayer.Instance.OnButtonClick();
        horizontalScrollSnap.NextScreen();
    }

    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        //store current page
        int currentPage = horizontalScrollSnap.currentScreenIndex;
        base.OnChangeOrientation(_newOrientatio);
        SetupScrollRect(_newOrientatio);
        // itemsList is null until the first UpdateItems; in that case only the layout settings are
        // applied.
        if (itemsList != null)
        {
            int page = Mathf.CeilToInt((float)itemsList.Count / ITEM_PER_PAGE);
            horizontalScrollSnap.Init(page, currentPage);
        }
        if (paginatorObject != null)
        {
            paginatorObject.constraintCount = _newOrientatio == Orientation.Landscape ? landscapePagesPerRow : portraitPagesPerRow;
        }
    }

    private void SetupScrollRect(Orientation _orientation)
    {
        // Landscape uses 20-pixel spacing without the page grid; portrait uses 40 pixels with it.
        if (_orientation == Orientation.Landscape)
        {
            scrollRectExtentionActorModel.SpaceInPixels = 20f;
            scrollRectExtentionActorModel.UsePageGrid = false;
        }
        else
        {
            scrollRectExtentionActorModel.SpaceInPixels = 40f;
            scrollRectExtentionActorModel.UsePageGrid = true;
        }
    }

    private void OnOrderBySelected(int i)
    {
        orderBySettings.OrderBy = (ActorOrderBySettings.ActorOrderBy)i;
        // The grid is rebuilt for the new ordering, then the category dropdown is rebuilt; when
        // its default selection reaches OnCategorySelected, the grid is rebuilt again with the
        // chosen direction, class or type.
        UpdateItems();
        orderDefault = i;
        SetupCategoryDropdown();
    }

    private void OnCategorySelected(int i)
    {
        if(orderBySettings.OrderBy == ActorOrderBySettings.ActorOrderBy.Class)
        {
            orderBySettings.ClassSelected = categoryDropdown.options[i].text;
        }
        else
        {
            // Any option after the first means descending for Name, Level and Rarity, and
            // non-influencers first for Type.
            orderBySettings.Descending = i > 0;
        }
        // Stored as text under the current ordering, so SelectDefaultCategoryValue can find it
        // again in a rebuilt option list.
        categoryDefault[(int)orderBySettings.OrderBy] = categoryDropdown.options[i].text;
        UpdateItems();
    }
}
