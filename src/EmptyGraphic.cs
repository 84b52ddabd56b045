/*
 * Draws nothing: the mesh is cleared, yet it can still serve as a UI raycast target.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmptyGraphic : Graphic
{
	[System.Obsolete]
	protected override void OnPopulateMesh(Mesh m)
	{
		m.Clear(false);
	}
}
