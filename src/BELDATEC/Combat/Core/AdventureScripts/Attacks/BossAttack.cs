/*
 * An attack that returns itself to the game pool, under its own object name, timeToSelfDestroy
 * seconds after it starts.
 */
using UnityEngine;

namespace BELDATEC.Combat.Core.AdventureScripts.Attacks
{
    public class BossAttack : BaseAttack
    {
        [SerializeField]
        private float timeToSelfDestroy;

        private void Start() 
        {
            Invoke("DestroyInTime",timeToSelfDestroy);     
        }

        private void DestroyInTime()
        {
            GameManager.Instance.GamePool.ReturnPoolable(gameObject.name, gameObject);
        }
    }
}
