/*
 * Keeps reusable GameObject copies keyed by string name. The Init methods register a prefab under
 * a key and pre-create inactive copies under the holding parent. GetPullable dequeues and
 * activates a copy, or instantiates a new one when the queue is empty. ReturnPoolable reparents,
 * deactivates and re-queues an object. InitParent should run first, otherwise Instantiate gets a
 * null parent and copies land at the scene root.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool
{
    Transform parentToHold;
    /// <summary>
    /// Maps each key to its prefab. A key may be present with a null prefab, and then it has no
    /// queue of copies.
    /// </summary>
    Dictionary<string, GameObject> ObjectsCanBeInited = new Dictionary<string, GameObject>();
    /// <summary>
    /// Queues of inactive copies per key, filled by InitPoolableObject and ReturnPoolable.
    /// </summary>
    Dictionary<string, Queue<GameObject>> Pools = new Dictionary<string, Queue<GameObject>>();

    public Pool()
    {
    }

    public void InitParent(Transform _parentToHoldPool)
    {
        parentToHold = _parentToHoldPool;
    }

    public void InitAttackById(int _id)
    {
        // For id 7 the key is "Attack-7". Keys that are already registered are skipped, so
        // repeated calls create no more copies.
        string attackPoolName = string.Format(PublicVariables.ATTACK_NAME_PREFIX, _id);
        if (ObjectsCanBeInited.ContainsKey(attackPoolName))
        {
            return;
        }
        InitPoolableObject(ResourcesManager.GetAttackById(_id), 5, attackPoolName);
    }

    public void InitAbilityById(string _id)
    {
        string abilityPoolName = string.Format(PublicVariables.ABILITY_NAME_PREFIX, _id);
        if (ObjectsCanBeInited.ContainsKey(abilityPoolName))
        {
            return;
        }
        InitPoolableObject(ResourcesManager.GetAbilityById(_id), 2, abilityPoolName);
    }
    public void InitCollectableByName(string _pullableName)
    {
        if (ObjectsCanBeInited.ContainsKey(_pullableName))
        {
            return;
        }
        InitPoolableObject(ResourcesManager.GetCollectebleByName(_pullableName), 2, _pullableName);
    }

    public void InitBossElementByName(GameObject objectToAddToPool, string _pullableName)
    {
        if (ObjectsCanBeInited.ContainsKey(_pullableName))
        {
            return;
        }
        InitPoolableObject(objectToAddToPool, 2, _pullableName);
    }


    /// <summary>
    /// Registering an existing key again replaces its prefab and clears its queue. The copies that
    /// were cleared are not destroyed; they are only dropped from the queue.
    /// </summary>
    public void InitPoolableObject(GameObject _objectToBeInited, int _count, string _poolableName)
    {

        if (ObjectsCanBeInited.ContainsKey(_poolableName))
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "ovveride pullable object");
            ObjectsCanBeInited[_poolableName] = _objectToBeInited;
        }
        else
        {
            ObjectsCanBeInited.Add(_poolableName, _objectToBeInited);
        }
        // The key is registered before this null check, so a null prefab still counts as
        // initialised, and the Init guards skip that key later.
        if (_objectToBeInited == null)
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "pull inited as NULL for name = ", _poolableName);
            return;
        }
        if (Pools.ContainsKey(_poolableName))
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "ovveride pull with objects");
            Pools[_poolableName].Clear();
        }
        else
        {
            Pools.Add(_poolableName, new Queue<GameObject>());
        }
        GameObject newObj;

        for (int i = 0; i < _count; i++)
        {
            newObj = GameObject.Instantiate(_objectToBeInited, parentToHold);
            newObj.SetActive(false);
            // Each pre-created copy is renamed to the pool key.
            newObj.name = _poolableName;
            Pools[_poolableName].Enqueue(newObj);
        }
    }
    
    public GameObject GetPullable(string _poolableName, Transform _parent, string _name)
    {
        GameObject pullable = GetPullable(_poolableName, _parent);
        pullable.name = _name;
        return pullable;
    }

    public GameObject GetPullable(string _poolableName, Transform parent)
    {
        var pull = GetPullable(_poolableName);
        // Passing false keeps local values instead of world ones; zeroing localPosition then puts
        // the object at the parent's origin.
        pull.transform.SetParent(parent, false);
        pull.transform.localPosition = Vector3.zero;
        return pull;
    }

    public GameObject GetPullable(string _poolableName)
    {
        if (!ObjectsCanBeInited.ContainsKey(_poolableName))
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "requested poolable object without it initialisation ", _poolableName);
            return null;
        }
        // A registered key with a null prefab has no queue yet, so an empty one is made here.
        if (!Pools.ContainsKey(_poolableName))
        {
            Pools.Add(_poolableName, new Queue<GameObject>());
        }
        if (Pools[_poolableName].Count > 0)
        {
            GameObject pullable = Pools[_poolableName].Dequeue();
            pullable.SetActive(true);
            return pullable;
        }
        else
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "create new poolable");
            // The fallback copy goes under the holding parent, keeps the prefab's active state and
            // is not renamed to the key.
            return GameObject.Instantiate(ObjectsCanBeInited[_poolableName], parentToHold);
        }
    }

    public void ReturnPoolable(string _pullableName, GameObject _objectToBeReturned)
    {
        // A new queue is made for an unknown key, but its objects are handed out only once the key
        // is also registered in ObjectsCanBeInited, which GetPullable checks first.
        if (!Pools.ContainsKey(_pullableName))
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Pool, "return non initialized poolable object");
            Pools.Add(_pullableName, new Queue<GameObject>());
        }
        _objectToBeReturned.transform.SetParent(parentToHold);

        // The object is deactivated only when it is active in the hierarchy.
        if (_objectToBeReturned.activeInHierarchy)
        {
            _objectToBeReturned.SetActive(false);
        }
        Pools[_pullableName].Enqueue(_objectToBeReturned);
    }
}
