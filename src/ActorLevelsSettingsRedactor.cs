/*
 * Loads actor definitions from a JSON file under the project's data path, lists the distinct actor
 * IDs in a dropdown, and builds an editable UI row for each public field of the chosen actor's
 * level 0 to 3 models, found by reflection. Edits write straight into the model objects through
 * FieldInfo.SetValue. Most edit types then re-sort the actor list and push textures to the
 * material key setter. Rows for the same field name on different levels are grouped under one
 * container Transform held in levelRecords. Start must run first, because it sets the file path
 * and the atlas name list that loading, saving and row building use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BELDATEC.Combat.Core.AdventureScripts.UI.Art;
using UnityDebug = UnityEngine.Debug;

public class ActorLevelsSettingsRedactor : MonoBehaviour
{
    [SerializeField]
    private Dropdown dropdown;

    [SerializeField]
    private MaterilaKeySetter keysetter;

    [SerializeField]
    private SettingsRecordItem settingsRecord;
    [SerializeField]
    private TwoSettingsRecordItem twoSettingsRecord;
    [SerializeField]
    private DropdownSettingsRecordItem dropdownSettingsRecord;

    [SerializeField]
    private Transform recordsParent;

    [SerializeField]
    private Transform levelInRecordsParent;

    /// <summary>
    /// Maps a field name to the row container made for it at the first level that bound that field.
    /// Later levels place their rows for that name in the same container. MakeLinker destroys and
    /// clears these containers on every rebuild.
    /// </summary>
    private Dictionary<string, Transform> levelRecords=new Dictionary<string, Transform>();
    

    /// <summary>
    /// Set only in Start. OnButtonLoad and OnButtonSave both use this path.
    /// </summary>
    private string FILENAME;
    private ActorsCollection actors;
    private ActorModel _selectedActor;

    /// <summary>
    /// Every assignment, including a null one, also calls UpdateUI, which pushes the actor's
    /// textures to keysetter.
    /// </summary>
    private ActorModel selectedActor
    {
        get
        {
            return _selectedActor;
        }
        set
        {
            _selectedActor = value;
            UpdateUI();
        }
    }

    /// <summary>
    /// PNG file names, without extension, from the atlas folder. They are the dropdown choices for
    /// the BodyAtlasId and HeadAtlasId fields.
    /// </summary>
    private List<string> actorsBodyHeadToBeSelected;

    /// <summary>
    /// Every row GameObject made by the AddRecord overloads, so that MakeLinker can destroy them
    /// before it builds new rows.
    /// </summary>
    private List<GameObject> records = new List<GameObject>();

    private void Start()
    {
        FILENAME = Application.dataPath + "/Resources/Settings/Jsons/actors.json";
        LocalizationProvider.LoadFromLocalSettings(null);
        dropdown.ClearOptions();

        actorsBodyHeadToBeSelected = new List<string>();

        // Only the top folder is scanned, since no SearchOption is passed. The list must be filled
        // before OnButtonLoad, because building rows reads it.
        foreach (var file in Directory.GetFiles(Application.dataPath + "/Art/Resources/Personages/Atlases/","*.png"))
        {
            actorsBodyHeadToBeSelected.Add( Path.GetFileNameWithoutExtension(file) );
        }

        OnButtonLoad();
    }

    public void OnButtonLoad()
    {
        // Replaces the whole in-memory collection, so unsaved edits are lost. ReadAllText throws
        // if the file does not exist.
        ParseActors(System.IO.File.ReadAllText(FILENAME));
        dropdown.ClearOptions();
        dropdown.AddOptions(GetNames(actors.ListOfActors));
        // Setting a Unity Dropdown value to the index it already has raises no change event, so
        // OnActorSelected is called directly to make sure the rows are rebuilt.
        dropdown.value=0;
        OnActorSelected();
    }

    public void OnButtonSave()
    {
        if (File.Exists(FILENAME))
        {
            File.Delete(FILENAME);
        }
        // Serializes the in-memory collection, edits included, with prettyPrint on, over the file
        // that was loaded.
        File.WriteAllText(FILENAME, JsonUtility.ToJson(actors, true));
        UnityDebug.Log("SAVED!");
    }

    public void OnActorSelected()
    {
        // The caption text is used as the actor ID. The level 1 model is preferred and level 0 is
        // the fallback, so the textures shown come from level 1 when it exists. The setter then
        // runs UpdateUI.
        selectedActor = actors.GetActorModelByIdAndLevel(dropdown.captionText.text, 1) ?? actors.GetActorModelByIdAndLevel(dropdown.captionText.text, 0);
        MakeLinker();

    }

    /// <summary>
    /// Removing and adding the selected model again moves it to the end of the list. The sort then
    /// restores order by ID and then Level. For example, (a,1),(a,0),(b,0) becomes
    /// (a,0),(a,1),(b,0).
    /// </summary>
    private void UpdateActor()
    {
        actors.ListOfActors.Remove(selectedActor);
        actors.ListOfActors.Add(selectedActor);
        actors.ListOfActors.Sort((ActorModel a, ActorModel b) =>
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
        // Refreshes textures after an edit, because fields such as the atlas IDs may have changed.
        UpdateUI();
    }

    private void UpdateUI()
    {
        if (_selectedActor != null)
        {
            try
            {
                // Texture errors are logged rather than thrown, so a bad value typed into a row
                // does not break the edit callback that led here.
                keysetter.SetNewTextures(_selectedActor);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError(e);
            }
            
        }
    }

    /// <summary>
    /// Rebuilds every row for the selected ID. Level 0 shows all fields in black. Level 1 shows all
    /// fields, green where they differ from level 0. Levels 2 and 3 show only the fields that
    /// differ from the level before, plus a few fields that are always shown. A missing level 0 or
    /// level 1 stops the rebuild; missing levels 2 or 3 are only logged.
    /// </summary>
    private void MakeLinker()
    {
        foreach (var rc in records)
        {
            Destroy(rc.gameObject);
        }
        records.Clear();

        foreach (var item in levelRecords.Values)
        {
            Destroy(item.gameObject);
        }
        levelRecords.Clear();

        // Level 0 is the baseline for the comparisons below. The log format puts the level in {1}
        // and the ID in {0}.
        ActorModel _prevModel = actors.GetActorModelByIdAndLevel(selectedActor.ID, 0);
        if (_prevModel == null)
        {
            UnityDebug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 0);
            return;
        }
        var fields = _prevModel.GetType().GetFields();
        foreach (var item in fields)
        {
            // levelRecords is empty at this point, so each level-0 field gets a new container that
            // later levels reuse.
            MakeBinding(_prevModel, item, Color.black);
        }
        var _nextModel = actors.GetActorModelByIdAndLevel(selectedActor.ID, 1);
        if (_nextModel == null)
        {
            UnityDebug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 1);
            return;
        }
        fields = _nextModel.GetType().GetFields();
        foreach (var item in fields)
        {
            // Compares the boxed field values with Equals. A different value gives a green row.
            bool _eq = _prevModel.GetType().GetField(item.Name).GetValue(_prevModel).Equals(item.GetValue(_nextModel));
            MakeBinding(_nextModel, item, _eq ? Color.black : Color.green);
        }
        _prevModel = _nextModel;

        _nextModel = actors.GetActorModelByIdAndLevel(selectedActor.ID, 2);
        if (_nextModel != null)
        {
            fields = _nextModel.GetType().GetFields();
            foreach (var item in fields)
            {
                // Level 2 compares the ToString forms of the values. It shows only the fields that
                // changed, plus AbilityNameId and DeathInSeconds, which are always shown.
                bool _eq = _prevModel.GetType().GetField(item.Name).GetValue(_prevModel).ToString().Equals(item.GetValue(_nextModel).ToString());
                if (!_eq || item.Name.Equals(nameof(ActorModel.AbilityNameId)) || item.Name.Equals(nameof(ActorModel.DeathInSeconds)))
                {
                    MakeBinding(_nextModel, item, _eq ? Color.black : Color.green);
                }
            }
        }
        else
        {
            UnityDebug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 2);
        }

        // The level-3 comparison below is made against the level-2 model.
        _prevModel = _nextModel;

        _nextModel = actors.GetActorModelByIdAndLevel(selectedActor.ID, 3);
        if (_nextModel != null)
        {
            fields = _nextModel.GetType().GetFields();
            foreach (var item in fields)
            {
                bool _eq = _prevModel.GetType().GetField(item.Name).GetValue(_prevModel).Equals(item.GetValue(_nextModel));
                // Level 3 shows only the fields that changed from level 2, plus DeathInSeconds.
                if (!_eq || item.Name.Equals(nameof(ActorModel.DeathInSeconds)))
                {
                    MakeBinding(_nextModel, item, _eq ? Color.black : Color.green);
                }
            }
        }
        else
        {
            UnityDebug.LogWarningFormat("no level {1} for actor {0}", selectedActor.ID, 3);
        }
    }

    /// <summary>
    /// Chooses the row kind by field type. Int, float and plain string fields get text rows. Atlas
    /// ID strings, ActorRarity and bool fields get dropdown rows. A string[] field becomes
    /// semicolon-joined text, and Cash shows its Coins. Any other type is only logged. Each
    /// callback writes back through reflection. The int, float, string and bool callbacks also call
    /// UpdateActor.
    /// </summary>
    private void MakeBinding(ActorModel _model, FieldInfo info, Color color)
    {
        if (info.FieldType == typeof(Int32))
        {
            // GetLinkedNodeParent is evaluated before MakeLink runs. The first level to bind a
            // field gets null and so a new container, which PrepareLinkedNode then stores.
            PrepareLinkedNode(info.Name,MakeLink(info.Name, (int)info.GetValue(_model),
            newValue =>
            {
                info.SetValue(_model, newValue);
                UpdateActor();
            },color,GetLinkedNodeParent(info.Name))
            );
        }
        else if (info.FieldType == typeof(float))
        {
            PrepareLinkedNode(info.Name,MakeLink(info.Name, (float)info.GetValue(_model),
                newValue =>
                {
                    info.SetValue(_model, newValue);
                    UpdateActor();
                },color, GetLinkedNodeParent(info.Name))
            );
        }
        else if (info.FieldType == typeof(String))
        {
            if (info.Name.Equals("BodyAtlasId") || info.Name.Equals("HeadAtlasId"))
            {
                PrepareLinkedNode(info.Name,MakeLink(info.Name, (string)info.GetValue(_model),
                newValue =>
                {
                    info.SetValue(_model, newValue);
                    UpdateActor();
                }, actorsBodyHeadToBeSelected,color, GetLinkedNodeParent(info.Name))
                );
            }
            else
            {
                PrepareLinkedNode(info.Name,MakeLink(info.Name, (string)info.GetValue(_model),
                newValue =>
                {
                    info.SetValue(_model, newValue);
                    UpdateActor();
                },color, GetLinkedNodeParent(info.Name))
                );
            }
        }
        else if (info.FieldType == typeof(String[]))
        {
            // For example, {"a","b"} becomes "a;b;" and then "a;b" once the last ';' is removed.
            // An empty array gives "". On edit the text is split on ';', so "" comes back as {""}.
            StringBuilder sb = new StringBuilder();
            string[] value = (string[])info.GetValue(_model);
            foreach (var item in value)
            {
                sb.Append(item).Append(';');
            }
            string result = sb.ToString();
            PrepareLinkedNode(info.Name,MakeLink(info.Name, result.Length > 0 ? result.Remove(result.Length - 1) : result,
            delegate (string newValue)
            {
                info.SetValue(_model, newValue.Split(';'));
            },color, GetLinkedNodeParent(info.Name))
            );
        }
        else if (info.FieldType == typeof(Cash))
        {
            // Only Coins can be edited. A change stores new Cash(newValue, 0), and UpdateActor is
            // not called.
            PrepareLinkedNode(info.Name,MakeLink(info.Name, ((Cash)info.GetValue(_model)).Coins,
                newValue =>
                {
                    info.SetValue(_model, new Cash(newValue,0));
                },color, GetLinkedNodeParent(info.Name))
            );
        }
        else if (info.FieldType == typeof(ActorRarity))
        {
            PrepareLinkedNode(info.Name,MakeLink(info.Name, ((ActorRarity)info.GetValue(_model)).ToString(),
                delegate (string newValue)
                {
                    // The choices come from Enum.GetNames, so Enum.Parse, which is case-sensitive
                    // by default, accepts any option picked.
                    info.SetValue(_model, (ActorRarity)Enum.Parse(typeof(ActorRarity), newValue));
                }, new List<string>(Enum.GetNames(typeof(ActorRarity))),color, GetLinkedNodeParent(info.Name))
            );
        }
        else if (info.FieldType == typeof(Boolean))
        {
            // The options are Boolean.TrueString and Boolean.FalseString ("True" and "False"),
            // which Boolean.Parse accepts.
            PrepareLinkedNode(info.Name,MakeLink(info.Name, ((Boolean)info.GetValue(_model)).ToString(),
                delegate (string newValue)
                {
                    info.SetValue(_model, Boolean.Parse(newValue));
                    UpdateActor();
                }, new List<string> { Boolean.TrueString, Boolean.FalseString }, color, GetLinkedNodeParent(info.Name))
            );
        }
        else
        {
            UnityEngine.Debug.Log("ignored " + info.FieldType);
        }
    }

    /// <summary>
    /// The first container registered for a name wins. Later calls with the same name are ignored.
    /// </summary>
    private void PrepareLinkedNode(string recordName,Transform recordParent)
    {
        if (levelRecords.ContainsKey(recordName))
        {
            return;    
        }
        levelRecords.Add(recordName, recordParent);
    }

    private Transform GetLinkedNodeParent(string recordName)
    {
        if (levelRecords.ContainsKey(recordName))
        {
            return levelRecords[recordName];
        }

        return null;
    }


    /// <summary>
    /// Shows the value through ToString. On edit, Convert.ChangeType turns the text back into T
    /// using the current culture: "12" gives 12 for int, and text that cannot be parsed throws
    /// inside the callback.
    /// </summary>
    private Transform MakeLink<T>(string _fieldName, T _fieldValue, Action<T> _onValueChanged,Color color,Transform parent = null)
    {
        return AddRecord(
            _fieldName,
            _fieldValue.ToString(),
            valueStr => { _onValueChanged((T)Convert.ChangeType(valueStr, typeof(T))); },
            color, parent);
    }

    /// <summary>
    /// Two-value form. It feeds a TwoSettingsRecordItem and converts both strings to T before
    /// calling the handler.
    /// </summary>
    private Transform MakeLink<T>(string _fieldName, T _fieldValue1,T _fieldValue2, Action<T,T> _onValueChanged, Color color, Transform parent = null)
    {
        return AddRecord(
            _fieldName,
            _fieldValue1.ToString(),
            _fieldValue2.ToString(),
            (valueStr1, valueStr2) => { _onValueChanged((T)Convert.ChangeType(valueStr1, typeof(T)), (T)Convert.ChangeType(valueStr2, typeof(T))); },
            color, parent);
    }

    /// <summary>
    /// Dropdown form. The chosen option text is converted to T in the same way as the text form.
    /// </summary>
    private Transform MakeLink<T>(string _fieldName, T _fieldValue, Action<T> _onValueChanged,List<string> _dropdownVariants, Color color,Transform parent = null)
    {
        return AddRecord(
            _fieldName,
            _fieldValue.ToString(),
            _dropdownVariants,
            valueStr => { _onValueChanged((T)Convert.ChangeType(valueStr, typeof(T))); },
            color, parent);
    }

    /// <summary>
    /// When no container is passed, a copy of levelInRecordsParent is made under recordsParent and
    /// activated. The container is returned so that the caller can register it by field name.
    /// </summary>
    private Transform AddRecord(string _fieldName, string _fieldValue, Action<string> _onValueChanged,Color color, Transform parent = null)
    {
        if (parent == null)
        {
            parent = Instantiate(levelInRecordsParent, recordsParent);
            parent.gameObject.SetActive(true);
        }
        var item = Instantiate(settingsRecord, parent);
        item.Init(_fieldName, _fieldValue, _onValueChanged, color);
        records.Add(item.gameObject);
        return parent;
    }

    private Transform AddRecord(string _fieldName, string _fieldValue, string _fieldValue2, Action<string, string> _onValueChanged, Color color, Transform parent = null)
    {
        if (parent == null)
        {
            parent = Instantiate(levelInRecordsParent, recordsParent);
            parent.gameObject.SetActive(true);
        }
        var item = Instantiate(twoSettingsRecord, parent);
        item.Init(_fieldName, _fieldValue,_fieldValue2, _onValueChanged,color);
        records.Add(item.gameObject);
        return parent;
    }

    private Transform AddRecord(string _fieldName, string _fieldValue1, List<string> _dropdownVariants, Action<string> _onValueChanged, Color color,Transform parent = null)
    {
        if (parent == null)
        {
            parent = Instantiate(levelInRecordsParent, recordsParent);
            parent.gameObject.SetActive(true);
        }
        var item = Instantiate(dropdownSettingsRecord, parent);
        item.Init(_fieldName, _fieldValue1, _onValueChanged, _dropdownVariants,color);
        records.Add(item.gameObject);
        return parent;
    }

    private void ParseActors(string json)
    {
        // ConvertListToDictionary is called on the new collection right after deserialization,
        // before any lookup by ID and level here.
        actors = JsonUtility.FromJson<ActorsCollection>(json);
        actors.ConvertListToDictionary();
    }

    /// <summary>
    /// Returns the distinct IDs in the order first seen; for example, a,a,b gives a,b.
    /// </summary>
    private List<string> GetNames(List<ActorModel> _actors)
    {
        List<string> _actorNames = new List<string>();
        foreach (ActorModel _actor in _actors)
        {
            if (!_actorNames.Contains(_actor.ID))
            {
                _actorNames.Add(_actor.ID);
            }
        }

        return _actorNames;
    }
}
