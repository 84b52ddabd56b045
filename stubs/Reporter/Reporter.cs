// Stand-in for the in-game log viewer asset (Reporter component): with no screen there is nothing to draw.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>Draws the log window; the stand-in has no display, so it draws nothing.</summary>
    public void OnGUIDraw() { }
}
