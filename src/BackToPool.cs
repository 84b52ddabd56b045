/*
 * After delay seconds from Start, returns this GameObject to the game pool, using the object's
 * name as the pool key.
 */
using UnityEngine;
using System.Collections;

public class BackToPool : MonoBehaviour
{
    public float delay = 1;

    void Start()
    {
        StartCoroutine(ActionOverTime(delay));
    }
    IEnumerator ActionOverTime(float _delay)
    {
        yield return new WaitForSeconds(_delay);
        GameManager.Instance.GamePool.ReturnPoolable(this.gameObject.name, this.gameObject);
    }
}
