/// <summary>
/// Holds actor sort options: the sort key defaults to Name in ascending order, and the
/// selected-class string starts as null.
/// </summary>
public class ActorOrderBySettings {
  public enum ActorOrderBy { Name, Level, Rarity, Class, Type }

  public ActorOrderBySettings() {
    OrderBy = ActorOrderBy.Name;
    Descending = false;
  }

  public ActorOrderBy OrderBy { get; set; }

  public bool Descending { get; set; }

  public string ClassSelected { get; set; }

}
