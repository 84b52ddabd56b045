/*
 * Serialized container for the list of game objective setups.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class GameObjectivesCollection
{
    public List<GameObjectiveSetup> GameObjectives;

    public GameObjectivesCollection()
    {
    }
}
