/*
 * An ability is an id, a prefab id and an effect list, with its display name read from
 * localization by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AbilityModel 
{
    public int ID;
    public string PrefabId;
    public List<AbilityEffectModel> effects;
    public string Name
    {
        get
        {
            // The key is the enum name followed by the id, for example ABILITY_NAME_7 for ID 7.
            return LocalizationProvider.GetString(string.Format("{0}{1}", StringKey.ABILITY_NAME_.ToString(), ID));
        }
    }

    public AbilityModel()
    {
           
    }

    public AbilityModel(int _id, List<AbilityEffectModel> _effectsToSetup)
    {
        this.ID = _id;
        this.effects = _effectsToSetup;
    }

}
