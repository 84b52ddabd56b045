/*
 * Forwards every OnGUI pass to the drawing method of the Reporter on the same GameObject.
 */
using UnityEngine; 

public class ReporterGUI : MonoBehaviour 
{
    private Reporter reporter;
    // Use this for initialization 
    void Awake () 
    { 
        reporter = gameObject.GetComponent<Reporter>();
    } 

    void OnGUI () 
    {
        // Fails if Awake found no Reporter here.
        reporter.OnGUIDraw();
    } 
} 
