/*
 * Data-only asset describing a level: its name, first boss, boss and ambient battle audio, a map
 * setup count, and top, bottom, background and border sprites.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSetup : ScriptableObject
{
    public string Name;
    public string FirstBossName;
    public AudioClip BossMusic;
    public AudioClip[] BattleEnviromentSounds;
    public int MapSetupsCount;
    public List<Sprite> ImagesToSetupTop;
    public List<Sprite> ImagesToSetupBottom;
    public Sprite BGImage;
    public Sprite BORDER_TOP;
    public Sprite BORDER_BOTTOM;
    public Sprite BORDER_LEFT;
    public Sprite BORDER_RIGHT;
}
