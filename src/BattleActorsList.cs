using System;

/// <summary>
/// Serializable list of character ids taking part in a battle.
/// </summary>
[Serializable]
public class BattleActorsList {

  public System.Collections.Generic.List<string> ids;

  public BattleActorsList() {
    ids = new System.Collections.Generic.List<string>();
  }

}
