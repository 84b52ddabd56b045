/*
 * Edits actor definitions stored in actors.json at run time. Start reads the file and fills a
 * dropdown with one "ID-Level" entry per actor, and OnActorSelected turns the chosen entry back
 * into an actor. MakeLinker then reflects over that actor's public fields and spawns one UI row
 * per field through MakeBinding, MakeLink and AddRecord. Each row's edit callback writes its value
 * back into the field by reflection. Most edits also re-sort the list through UpdateActor, and
 * every assignment to selectedActor sends the actor to the key setter for a texture preview.
 * Nothing reaches disk until OnButtonSave rewrites the whole file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;

public class ActorSettingsRedactor : MonoBehaviour
{
    [SerializeField]
    private Dropdown dropdown = null;
    [SerializeField]
    private MaterilaKeySetter keysetter = null;

    [SerializeField]
    private SettingsRecordItem settingsRecord;
    [SerializeField]
    private TwoSettingsRecordItem twoSettingsRecord;
    [SerializeField]
    private DropdownSettingsRecordItem dropdownSettingsRecord;
    [SerializeField]
    private Transform recordsParent;

    /// <summary>
    /// Full path of the JSON file, built in Start under the project's data folder; every load and
    /// save uses it.
    /// </summary>
    private string FILENAME;
    private ActorsCollection actors;
    private ActorModel _selectedActor;
    /// <summary>
    /// Row objects created for the current actor, kept so MakeLinker can destroy them before it
    /// builds the next set.
    /// </summary>
    private List<GameObject> records = new List<GameObject>();
    /// <summary>
    /// Atlas names offered as choices for the BodyAtlasId and HeadAtlasId fields.
    /// </summary>
    private List<string> actorsBodyHeadToBeSelected;

    /// <summary>
    /// Assigning through this property rather than the backing field is what refreshes the texture
    /// preview through UpdateUI.
    /// </summary>
    private ActorModel selectedActor
    {
        get { return _selectedActor; }
        set
        {
            _selectedActor = value;
            UpdateUI();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        FILENAME = Application.dataPath + "/Resources/Settings/Jsons/actors.json";
        LocalizationProvider.LoadFromLocalSettings();
        dropdown.ClearOptions();
        actorsBodyHeadToBeSelected = new List<string>();
        // Only .png files directly inside the atlas folder are listed, each by its bare name, so
        // "Hero.png" becomes "Hero".
        foreach (string file in Directory.GetFiles(Application.dataPath + "/Art/Resources/Personages/Atlases/", "*.png"))
        {
            actorsBodyHeadToBeSelected.Add(Path.GetFileNameWithoutExtension(file));
        }
        // Runs last because row building needs FILENAME and the atlas list set above.
        OnButtonLoad();
    }

    #region callbacks
    public void OnButtonAdd()
    {
        // The copy becomes the selection at once and the suffix is added to it afterwards, so an
        // actor "Knight" at level 2 appears as "Knight@Copy-2".
        selectedActor = selectedActor.Copy();
        selectedActor.ID = selectedActor.ID + "@Copy";
        actors.ListOfActors.Add(selectedActor);
        // Rebuilds the collection's dictionary so it includes the appended entry.
        actors.ConvertListToDictionary();
        dropdown.AddOptions(new List<string> { string.Format("{0}-{1}", selectedActor.ID, selectedActor.Level) });
        // Selects the option just appended, which is the last one.
        dropdown.value = dropdown.options.Count - 1;
    }
    public void OnButtonRemove()
    {
        actors.ListOfActors.Remove(selectedActor);
        // Falls back to the first remaining actor, so at least one actor must remain after the
        // removal.
        selectedActor = actors.ListOfActors[0];
        dropdown.ClearOptions();
        dropdown.AddOptions(GetNames(actors.ListOfActors));
        dropdown.value = 0;
        // Rows are rebuilt here directly, because the property setter only refreshes the preview.
        MakeLinker();
    }
    public void OnButtonLoad()
    {
        ParseActors(File.ReadAllText(FILENAME));
        dropdown.ClearOptions();
        dropdown.AddOptions(GetNames(actors.ListOfActors));
        dropdown.value = 0;
        // Called directly so that the first actor's rows and preview are built after loading.
        OnActorSelected();
    }
    public void OnButtonSave()
    {
        if (File.Exists(FILENAME))
        {
            File.Delete(FILENAME);
        }
        // Writes the whole collection as indented JSON in place of the old contents.
        File.WriteAllText(FILENAME, JsonUtility.ToJson(actors, true));
        Debug.Log("SAVED!");
    }
    public void OnActorSelected()
    {
        // Splits the caption on '-' into an ID and a level, so "Knight-2" looks up ID "Knight" at
        // level 2. This relies on IDs containing no '-' and on the level part parsing as an int.
        selectedActor = actors.GetActorModelByIdAndLevel(dropdown.captionText.text.Split('-')[0], int.Parse(dropdown.captionText.text.Split('-')[1]));
        MakeLinker();
    }
    #endregion
    private void UpdateActor()
    {
        // Removing and then re-adding moves the edited actor to the end before the sort puts it
        // back in order.
        actors.ListOfActors.Remove(selectedActor);
        actors.ListOfActors.Add(selectedActor);
        // Orders by ID, then by Level within the same ID: ("B",0), ("A",2), ("A",1) become
        // ("A",1), ("A",2), ("B",0).
        actors.ListOfActors.Sort(delegate (ActorModel a, ActorModel b)
        {
            if (a.ID == b.ID)
            {
                return a.Level.CompareTo(b.Level);
            }
            else
            {
                return a.ID.CompareTo(b.ID);
            }
        });
        UpdateUI();
    }
    private void UpdateUI()
    {
        if (_selectedActor == null)
        {
            return;
        }
        try
        {
            // Exceptions from the texture update are logged rather than rethrown, so a failing
            // preview does not abort the edit callback that triggered it.
            keysetter.SetNewTextures(_selectedActor);
        }
        catch(Exception e)
        {
            Debug.LogError(e);
        }
    }
    private void MakeLinker()
    {
        foreach (GameObject r in records)
        {
            Destroy(r.gameObject);
        }
        records.Clear();

        // One row per public field of the actor, in the order reflection returns them.
        FieldInfo[] fields = selectedActor.GetType().GetFields();
        foreach (FieldInfo info in fields)
        {
            MakeBinding(selectedActor, info);
        }
    }
    private void MakeBinding(ActorModel _model, FieldInfo info)
    {
        // Picks a row kind by the field's exact type. Edits to int, float, string and bool fields
        // re-sort through UpdateActor, while edits to string[], Cash and ActorRarity fields only
        // write the field.
        if (info.FieldType == typeof(int))
        {
            MakeLink(info.Name, (int)info.GetValue(_model), delegate (int newValue)
            {
                info.SetValue(_model, newValue);
                UpdateActor();
            });
        }
        else if (info.FieldType == typeof(float))
        {
            MakeLink(info.Name, (float)info.GetValue(_model), delegate (float newValue)
            {
                info.SetValue(_model, newValue);
                UpdateActor();
            });
        }
        else if (info.FieldType == typeof(string))
        {
            // The two atlas fields get a dropdown of the atlas names gathered in Start instead of
            // plain text.
            if (info.Name.Equals("BodyAtlasId") || info.Name.Equals("HeadAtlasId"))
            {
                MakeLink(info.Name, (string)info.GetValue(_model), delegate (string newValue)
                {
                    info.SetValue(_model, newValue);
                    UpdateActor();
                }, actorsBodyHeadToBeSelected);
            }
            else
            {
                MakeLink(info.Name, (string)info.GetValue(_model), delegate (string newValue)
                {
                    info.SetValue(_model, newValue);
                    UpdateActor();
                });
            }
        }
        else if (info.FieldType == typeof(string[]))
        {
            StringBuilder builder = new StringBuilder();
            string[] stringSource = (string[])info.GetValue(_model);
            // Appends each element followed by ';', so {"a","b"} builds "a;b;".
            foreach (var s in stringSource)
            {
                builder.Append(s).Append(';');
            }
            string fieldValue = builder.ToString();
            
            // Drops the trailing ';'. An empty array gives an empty string, which is kept as is.
            MakeLink(info.Name, fieldValue.Length > 0 ? fieldValue.Remove(fieldValue.Length - 1) : fieldValue, delegate (string newValue)
            {
                // Splitting rebuilds the array, so "a;b" gives {"a","b"}; an empty string gives a
                // one-element array holding an empty string.
                info.SetValue(_model, newValue.Split(';'));
            });
        }
        else if(info.FieldType == typeof(Cash))
        {
            // Only the Coins value is editable; each edit rebuilds the Cash with 0 as its second
            // constructor argument.
            MakeLink(info.Name, ((Cash)info.GetValue(_model)).Coins, delegate (int newValue)
            {
                info.SetValue(_model, new Cash(newValue, 0));
            });
        }
        else if(info.FieldType == typeof(ActorRarity))
        {
            // Shows a dropdown of the enum's names, and the chosen name is parsed back with
            // Enum.Parse.
            MakeLink(info.Name, ((ActorRarity)info.GetValue(_model)).ToString(), delegate (string newValue)
            {
                info.SetValue(_model, (ActorRarity)Enum.Parse(typeof(ActorRarity), newValue));
            }, new List<string>(Enum.GetNames(typeof(ActorRarity))));
        }
        else if(info.FieldType == typeof(bool))
        {
            // Offered as a "True"/"False" dropdown and parsed back with bool.Parse.
            MakeLink(info.Name, ((bool)info.GetValue(_model)).ToString(), delegate (string newValue)
            {
                info.SetValue(_model, bool.Parse(newValue));
                UpdateActor();
            }, new List<string>() { bool.TrueString, bool.FalseString });
        }
        else
        {
            // Fields of any other type get no row.
            Debug.Log("ignored " + info.FieldType);
        }
    }
    private void MakeLink<T>(string _fieldName, T _fieldValue, Action<T> _onValueChanged)
    {
        // The row works only with strings. Convert.ChangeType turns the edited text back into T
        // using the current culture, so text that does not parse throws inside the row's callback.
        AddRecord(_fieldName, _fieldValue.ToString(), (string valueStr) =>
        {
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
        // Each row is a copy of the prefab parented under recordsParent and tracked in records so
        // it can be removed later.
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
        item.Init(_fieldName, _fieldValue1, _onValueChanged, _dropdownVariants);
        records.Add(item.gameObject);
    }
    private void ParseActors(string json)
    {
        // Replaces the whole collection with the file's contents, discarding any unsaved edits.
        actors = JsonUtility.FromJson<ActorsCollection>(json);
        actors.ConvertListToDictionary();
    }
    private List<string> GetNames(List<ActorModel> _actors)
    {
        List<string> names = new List<string>();
        foreach (ActorModel s in _actors)
        {
            // Uses the same "ID-Level" format that OnActorSelected splits apart.
            names.Add(string.Format("{0}-{1}", s.ID, s.Level));
        }
        return names;
    }
}
