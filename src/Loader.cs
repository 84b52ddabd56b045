/*
 * MonoBehaviour with no state; its Start and Update do nothing.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public Loader()
    {
    }

    #region Mono Callbacks
    void Start() { }
    void Update() { }
    #endregion
}
