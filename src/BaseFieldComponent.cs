/*
 * Root behaviour for objects placed on the map. On Awake it reparents itself under the game's map
 * holder and copies its local y into z, so depth follows vertical position. Removal always ends in
 * DestroyThis, which notifies DestroyedEvent subscribers before destroying the GameObject;
 * RemoveFromMap and the default head-collision handler both route into it.
 */
using UnityEngine;

public class BaseFieldComponent : MonoBehaviour
{
    protected Transform cachedTr;

    public Vector2 Position
    {
        // The implicit Vector3-to-Vector2 conversion drops z.
        get { return cachedTr.position; }
    }

    public Callbacks.BaseFieldComponentDeadCallback DestroyedEvent;

    protected virtual void Awake()
    {
        cachedTr = transform;
        cachedTr.SetParent(GameManager.Instance.MapsObjectsHolder);
        cachedTr.localPosition = new Vector3(cachedTr.localPosition.x, cachedTr.localPosition.y, cachedTr.localPosition.y);
    }

    protected virtual void Update() { }

    protected virtual void Start() { }

    protected virtual void OnDestroy() { }

    public virtual void DestroyThis(DeadReason _reason)
    {
        if (DestroyedEvent != null)
        {
            DestroyedEvent(this, _reason);
        }
        Destroy(gameObject);
    }

    public virtual void SetNewPosition(Vector2 _newPosition)
    {
        cachedTr.localPosition = _newPosition;
    }

    public void SetParent(Transform _parent, Vector3 _position)
    {
        cachedTr.SetParent(_parent);
        // Going through the Vector2 parameter drops the z of _position, so the base SetNewPosition
        // leaves local z at 0.
        SetNewPosition(_position);
    }

    public virtual void RemoveFromMap(DeadReason _reason)
    {
        DestroyThis(_reason);
    }

    public virtual void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        RemoveFromMap(DeadReason.CollisionObstacle);
    }
}
