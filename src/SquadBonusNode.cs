/*
 * Represents one actor-to-slot assignment linked to its parent, so walking parentNode up to the
 * root yields a whole partial assignment. The chain methods recurse through the parents to build a
 * text trace, to OR together a bit mask of actor indices, or to check whether a slot or actor is
 * already used. Nodes are recycled through a SquadBonusGraph pool: GetFromPool marks a node as
 * taken, and BackToPoolRecursive hands the node and its ancestors back.
 */
#region > SquadBonusNode
public class SquadBonusNode
{
    public int actorIndex;
    public int slotNumber;
    public int level;
    public SquadBonusNode parentNode;

    private bool inPool;
    public bool hasChildrenNodes;


    public SquadBonusNode()
    {
    }

    #region > -------------------------- Interface
    public string GetActorsString()
    {
        if (parentNode != null)
        {
            return parentNode.GetActorsString() + ";" + actorIndex + " to " + slotNumber;
        }
        else
        {
            return actorIndex + " to " + slotNumber;
        }
    }

    public int GetActorsBitMask()
    {
        if (parentNode != null)
        {
            // A chain that places actor 0 and then actor 2 gives 1 | 4 = 5.
            return parentNode.GetActorsBitMask() | (1 << actorIndex);
        }
        else
        {
            return (1 << actorIndex);
        }
    }

    /// <summary>
    /// Returns true if any node from here up to the root already uses the slot or the actor, so the
    /// same slot or actor is never assigned twice in one chain.
    /// </summary>
    public bool IsChainContainSlot(int newSlotNumber, int _actorIndex)
    {
        if (slotNumber == newSlotNumber || actorIndex == _actorIndex)
        {
            return true;
        }
        else
        {
            if (parentNode != null)
            {
                return parentNode.IsChainContainSlot(newSlotNumber, _actorIndex);
            }
            else
            {
                return false;
            }
        }
    }

    public SquadBonusNode GetFromPool()
    {
        inPool = false;
        return this;
    }

    public void BackToPoolRecursive(SquadBonusGraph graph)
    {
        // The inPool flag stops a node, and the ancestors above it, from being returned twice when
        // several chains share them.
        if (inPool == true)
        {
            return;
        }

        if (parentNode != null)
        {
            parentNode.BackToPoolRecursive(graph);
        }

        graph.BackToPool(this);
        Reset();
    }

    private void Reset()
    {
        actorIndex = -1;
        slotNumber = 0;
        level = 0;
        parentNode = null;
        inPool = true;
        hasChildrenNodes = false;
    }

    public void AddChild()
    {
        hasChildrenNodes = true;
    }

    public bool HasChildrenNodes()
    {
        return hasChildrenNodes;
    }

    #endregion
}
#endregion
