using UnityEngine;

/// <summary>
/// Base for panels hosted by a tab. Overrides must call the base method first so rootGameObject is
/// toggled and owner is set.
/// </summary>
public class BaseTabPanel : MonoBehaviour
{
	[SerializeField]
	protected GameObject rootGameObject;	// Needed to Hide and Show

	protected BasePanel owner;

	//**************************************
	// Public
	//**************************************

	/// / ALL Overriden methods inside child classes MUST have very first line contain call to Base implementation.

	public virtual void Hide()
	{
		rootGameObject.SetActive (false);
	}

	/// <summary>
	/// The owner is replaced on every Show, so it always refers to the most recent panel that
	/// showed this one.
	/// </summary>
	public virtual void Show(BasePanel _owner)
	{
		owner = _owner;			// Setting owner basePanel object (will be used for instance in case we host multiple PlayerCards on one TabPanel, and we need them to be able to Hide/Show it's owner, when it's selected)
		rootGameObject.SetActive(true);
	}

	public virtual void OnOrientationChange(Orientation _newOrientation)
	{
	}
}
