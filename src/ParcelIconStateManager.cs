/*
 * Every frame, fires the attached Animator's isZero or isNotZero trigger, depending on whether the
 * count label reads exactly "0".
 */
using UnityEngine;
using TMPro;

public class ParcelIconStateManager : MonoBehaviour
{
    [SerializeField]
	private TextMeshProUGUI countText;
	
	private Animator animator;
	private void Start()
	{
		animator = gameObject.GetComponent<Animator>();
	}

	private void Update()
	{
		if (countText.text == "0")
		{
			animator.SetTrigger("isZero");
		}
		else
		{
			animator.SetTrigger("isNotZero");
		}
	}
}
