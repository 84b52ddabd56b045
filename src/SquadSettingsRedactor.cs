/*
 * Edits squad setups stored in squads.json at run time, with a load, select, edit and save flow.
 * Squads are listed in the dropdown by Name and found again by that name. MakeLinker reflects over
 * the selected squad's public fields and builds rows, turning the ActorsID list into four dropdown
 * slots limited to actor IDs that contain "NPC". Each assignment to selectedSquad updates a set of
 * key setters, one per actor in the squad. Edits stay in memory until OnButtonSave rewrites the
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class SquadSettingsRedactor : MonoBehaviour
{
    [SerializeField]
    private Dropdown dropdown = null;
    [SerializeField]
    private List<MaterilaKeySetter> keysetters;

    [SerializeField]
    private SettingsRecordItem settingsRecord;
    [SerializeField]
    private TwoSettingsRecordItem twoSettingsRecord;
    [SerializeField]
    private DropdownSettingsRecordItem dropdownSettingsRecord;
    [SerializeField]
    private Transform recordsParent;

    private string FILENAME;
    private SquadsCollection squads;
    private SquadSetup _selectedSquad;
    private List<GameObject> records = new List<GameObject>();
    /// <summary>
    /// Actor IDs offered in each actor slot, gathered in Start from the loaded actor settings.
    /// </summary>
    private List<string> actorsToBeSelected;

    private SquadSetup selectedSquad
    {
        get { return _selectedSquad; }
        set
        {
            _selectedSquad = value;
            UpdateUI();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        FILENAME = Application.dataPath + "/Resources/Settings/Jsons/squads.json";
        LocalizationProvider.LoadFromLocalSettings();
        // Actor settings must be loaded before the loop below reads their list.
        SettingsProvider.Instance.LoadSettings();
        dropdown.ClearOptions();
        actorsToBeSelected = new List<string>();
        foreach(var s in SettingsProvider.Instance.Actors.ListOfActors)
        {
            // Case-sensitive substring match on the ID.
            if(s.ID.Contains("NPC"))
            {
                actorsToBeSelected.Add(s.ID);
            }
        }
        OnButtonLoad();
    }

    #region callbacks
    public void OnButtonAdd()
    {
        // The copy uses ID -1 and reuses the same ActorsID, LevelsCanBeUsed and
        // DifficultyProbablityty object references, so editing the copy's actors also changes the
        // source squad.
        selectedSquad = new SquadSetup
        {
            ID = -1,
            ActorsID = selectedSquad.ActorsID,
            LevelsCanBeUsed = selectedSquad.LevelsCanBeUsed,
            DifficultyProbablityty = selectedSquad.DifficultyProbablityty,
            Name = selectedSquad.Name + "@Copy"
        };
        squads.Squads.Add(selectedSquad);
        // Prepares the collection again after the list changes, as ParseSquads does after loading.
        squads.Prepare();
        // Squads are listed by Name alone, so copying the same squad twice gives two identical
        // "@Copy" names, and the lookup in OnActorSelected finds whichever comes first in the
        // list.
        dropdown.AddOptions(new List<string> { selectedSquad.Name });
        dropdown.value = dropdown.options.Count - 1;
    }
    public void OnButtonRemove()
    {
        squads.Squads.Remove(selectedSquad);
        // Falls back to the first remaining squad, so one must remain after the removal.
        selectedSquad = squads.Squads[0];
        dropdown.ClearOptions();
        dropdown.AddOptions(GetNames(squads.Squads));
        dropdown.value = 0;
        MakeLinker();
    }
    public void OnButtonLoad()
    {
        ParseSquads(File.ReadAllText(FILENAME));
        dropdown.ClearOptions();
        dropdown.AddOptions(GetNames(squads.Squads));
        dropdown.value = 0;
        // Selects the squad matching the dropdown caption and builds its rows.
        OnActorSelected();
    }
    public void OnButtonSave()
    {
        if (File.Exists(FILENAME))
        {
            File.Delete(FILENAME);
        }
        File.WriteAllText(FILENAME, JsonUtility.ToJson(squads, true));
        Debug.Log("SAVED!");
    }
    public void OnActorSelected()
    {
        // Returns the first squad whose Name exactly equals the caption, or null when none
        // matches.
        selectedSquad = squads.Squads.FirstOrDefault(s => s.Name.Equals(dropdown.captionText.text));
        MakeLinker();
    }
    #endregion
    private void UpdateSquad()
    {
        squads.Squads.Remove(selectedSquad);
        squads.Squads.Add(selectedSquad);
        squads.Squads.Sort(delegate (SquadSetup a, SquadSetup b)
        {
            // Keeps the list ordered by Name.
            return a.Name.CompareTo(b.Name);
        });
        UpdateUI();
    }
    private void UpdateUI()
    {
        if (selectedSquad == null)
        {
            return;
        }
        try
        {
            // Every key setter is hidden first, then one is shown per actor, so a two-actor squad
            // leaves the rest hidden.
            foreach (var k in keysetters)
            {
                k.gameObject.SetActive(false);
            }
            // Expects at least as many key setters as actor IDs and an ActorModels entry at each
            // index; an index past either list throws and is logged by the catch below.
            for (int i = 0; i < selectedSquad.ActorsID.Count; i++)
            {
                keysetters[i].gameObject.SetActive(true);
                keysetters[i].SetNewTextures(selectedSquad.ActorModels[i]);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e);
        }
    }
    private void MakeLinker()
    {
        foreach (GameObject r in records)
        {
            Destroy(r);
        }
        records.Clear();

        // Rebuilt from scratch each time, including after every actor-slot edit.
        FieldInfo[] fields = selectedSquad.GetType().GetFields();
        foreach (FieldInfo info in fields)
        {
            MakeBinding(selectedSquad, info);
        }
    }
    private void MakeBinding(SquadSetup _model, FieldInfo info)
    {
        if (info.FieldType == typeof(int))
        {
            MakeLink(info.Name, (int)info.GetValue(_model), delegate (int newValue)
            {
                info.SetValue(_model, newValue);
                UpdateSquad();
            });
        }
        else if (info.FieldType == typeof(float))
        {
            MakeLink(info.Name, (float)info.GetValue(_model), delegate (float newValue)
            {
                info.SetValue(_model, newValue);
                UpdateSquad();
            });
        }
        else if (info.FieldType == typeof(string))
        {
            MakeLink(info.Name, (string)info.GetValue(_model), delegate (string newValue)
            {
                // Renaming also relabels the current dropdown option in place, so the caption
                // keeps matching the Name that OnActorSelected looks up.
                if (info.Name == nameof(SquadSetup.Name))
                {
                    dropdown.options[dropdown.value].text = newValue;
                    dropdown.RefreshShownValue();
                }
                info.SetValue(_model, newValue);
                UpdateSquad();
            });
        }
        else if (info.FieldType == typeof(List<string>) && info.Name == nameof(SquadSetup.ActorsID))
        {
            // The actor list is shown as exactly four fixed slots, Actor0 to Actor3. Slots
            // past the list's count show as empty.
            MakeLink<string>("Actor0", GetActorByIndex(0), delegate (string newValue)
            {
                SetActorByIndex(0, newValue);
                UpdateSquad();
            }, actorsToBeSelected);
            MakeLink<string>("Actor1", GetActorByIndex(1), delegate (string newValue)
            {
                SetActorByIndex(1, newValue);
                UpdateSquad();
            }, actorsToBeSelected);
            MakeLink<string>("Actor2", GetActorByIndex(2), delegate (string newValue)
            {
                SetActorByIndex(2, newValue);
                UpdateSquad();
            }, actorsToBeSelected);
            MakeLink<string>("Actor3", GetActorByIndex(3), delegate (string newValue)
            {
                SetActorByIndex(3, newValue);
                UpdateSquad();
            }, actorsToBeSelected);
        }
        else
        {
            Debug.Log("ignored " + info.FieldType);
        }
    }
    private string GetActorByIndex(int _index)
    {
        // Slots beyond the list's count read as empty.
        if(selectedSquad.ActorsID.Count > _index)
        {
            return selectedSquad.ActorsID[_index];
        }
        return string.Empty;
    }
    private void SetActorByIndex(int _index, string _newValue)
    {
        // For a filled slot, an empty value removes the entry and shifts later actors down, so
        // clearing slot 1 of ["A","B","C"] gives ["A","C"]; any other value replaces the entry.
        if (selectedSquad.ActorsID.Count > _index)
        {
            if(string.Empty.Equals(_newValue))
            {
                selectedSquad.ActorsID.RemoveAt(_index);
            }
            else
            {
                selectedSquad.ActorsID[_index] = _newValue;
            }
        }
        else
        {
            // Past the end, a non-empty value is appended rather than placed at that slot index:
            // with ["A"], setting slot 3 to "X" gives ["A","X"], and "X" then shows in slot 1.
            if(!string.Empty.Equals(_newValue))
            {
                selectedSquad.ActorsID.Add(_newValue);
            }
        }
        // Rows are rebuilt so every slot shows the list after any shift or append.
        MakeLinker();
    }
    private void MakeLink<T>(string _fieldName, T _fieldValue, Action<T> _onValueChanged)
    {
        AddRecord(_fieldName, _fieldValue.ToString(), (string valueStr) =>
        {
            // Edited text is converted back to T with Convert.ChangeType under the current
            // culture.
            _onValueChanged.Invoke((T)Convert.ChangeType(valueStr, typeof(T)));
        });
    }
    private void MakeLink<T>(string _fieldName, T _fieldValue1, T _fieldValue2, Action<T, T> _onValueChanged)
    {
        AddRecord(_fieldName, _fieldValue1.ToString(), _fieldValue2.ToString(), (string valueStr1, string valueStr2) =>
        {
            _onValueChanged.Invoke((T)Convert.ChangeType(valueStr1, typeof(T)), (T)Convert.ChangeType(valueStr2, typeof(T)));
        });
    }
    private void MakeLink<T>(string _fieldName, T _fieldValue, Action<T> _onValueChanged, List<string> _dropdownVariants)
    {
        AddRecord(_fieldName, _fieldValue.ToString(), _dropdownVariants, (string valueStr) =>
        {
            _onValueChanged.Invoke((T)Convert.ChangeType(valueStr, typeof(T)));
        });
    }
    private void AddRecord(string _fieldName, string _fieldValue, Action<string> _onValueChanged)
    {
        SettingsRecordItem item = Instantiate(settingsRecord, recordsParent);
        item.Init(_fieldName, _fieldValue, _onValueChanged);
        records.Add(item.gameObject);
    }
    private void AddRecord(string _fieldName, string _fieldValue1, string _fieldValue2, Action<string, string> _onValueChanged)
    {
        TwoSettingsRecordItem item = Instantiate(twoSettingsRecord, recordsParent);
        item.Init(_fieldName, _fieldValue1, _fieldValue2, _onValueChanged);
        records.Add(item.gameObject);
    }
    private void AddRecord(string _fieldName, string _fieldValue1, List<string> _dropdownVariants, Action<string> _onValueChanged)
    {
        DropdownSettingsRecordItem item = Instantiate(dropdownSettingsRecord, recordsParent);
        // The callback is passed before the option list, matching the row's Init signature.
        item.Init(_fieldName, _fieldValue1, _onValueChanged, _dropdownVariants);
        records.Add(item.gameObject);
    }
    private void ParseSquads(string json)
    {
        squads = JsonUtility.FromJson<SquadsCollection>(json);
        // Prepares the collection right after deserializing, before any squad is looked up.
        squads.Prepare();
    }
    private List<string> GetNames(List<SquadSetup> _squads)
    {
        List<string> names = new List<string>();
        foreach (SquadSetup s in _squads)
        {
            // Uses Names only, the same text OnActorSelected matches against.
            names.Add(s.Name);
        }
        return names;
    }
}
