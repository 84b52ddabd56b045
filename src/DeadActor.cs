/*
 * Shows a dead player's sprite on the field and ignores head collisions.
 */
using UnityEngine;

public class DeadActor : BaseCollectable
{
    public Sprite deadPlayer;

    protected override void Start()
    {
        base.Start();

        Init(this.deadPlayer, this.imageSettings);

        // As first sibling it is drawn before, and so beneath, the other children of its parent.
        cachedTr.SetAsFirstSibling();
    }

    public override void ComponentCollidedByHeadOfSnake(BaseActor _head)
    {
    }
}
