/// <summary>
/// Holds fifteen achievement identifiers as compile-time string constants in a static class, so no
/// instance is needed to read them. Because they are const, each value is copied into every
/// assembly that reads it when that assembly is built, so changing an identifier also means
/// rebuilding those callers. Nothing here ties a constant to an AchievementType value; callers pick
/// the constant they need by name.
/// </summary>
public static class GPGSIds
{
    public const string achievement_the_necromancer = "YOUR_ACHIEVEMENT_ID_NECROMANCER";
    public const string achievement_the_unboxing = "YOUR_ACHIEVEMENT_ID_UNBOXING";
    public const string achievement_the_athlete = "YOUR_ACHIEVEMENT_ID_ATHLETE";
    public const string achievement_the_fluffer = "YOUR_ACHIEVEMENT_ID_FLUFFER";
    public const string achievement_the_human_trafficker = "YOUR_ACHIEVEMENT_ID_HUMAN_TRAFFICKER";
    public const string achievement_the_king_of_the_hill = "YOUR_ACHIEVEMENT_ID_KING_OF_THE_HILL";
    public const string achievement_the_social_superhero = "YOUR_ACHIEVEMENT_ID_SOCIAL_SUPERHERO";
    public const string achievement_the_hoarder = "YOUR_ACHIEVEMENT_ID_HOARDER";
    public const string achievement_the_collector = "YOUR_ACHIEVEMENT_ID_COLLECTOR";
    public const string achievement_the_triple_threat = "YOUR_ACHIEVEMENT_ID_TRIPLE_THREAT";
    public const string achievement_the_subscriber = "YOUR_ACHIEVEMENT_ID_SUBSCRIBER";
    public const string achievement_the_hitman = "YOUR_ACHIEVEMENT_ID_HITMAN";
    public const string achievement_the_double_fister = "YOUR_ACHIEVEMENT_ID_DOUBLE_FISTER";
    public const string achievement_the_leprechaun = "YOUR_ACHIEVEMENT_ID_LEPRECHAUN";
    public const string achievement_the_heavy_hitter = "YOUR_ACHIEVEMENT_ID_HEAVY_HITTER";
}
