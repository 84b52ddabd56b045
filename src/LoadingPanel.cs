/*
 * Keeps the first instance in the static Instance field; every instance, kept or not, hides its
 * own GameObject in Awake, so panels start hidden.
 */
using UnityEngine;

public class LoadingPanel : MonoBehaviour
{
    public static LoadingPanel Instance;
    
    public void Awake()
    {
        if(Instance == null)
            Instance = this;
        
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
