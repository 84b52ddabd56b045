// Stand-in for SuperTilemapEditor (CreativeSpore.SuperTilemapEditor): the tilemap group component, with no members the game calls.
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public class TilemapGroup : MonoBehaviour { }
}
