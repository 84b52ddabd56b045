/*
 * A collectable placed on the map; a head collision falls through to the inherited handler, which
 * removes and destroys the item.
 */
using UnityEngine;

public class BaseCollectable : BaseMeshFieldComponent
{
    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
        base.ComponentCollidedByHeadOfSnake(_head);
    }
}
