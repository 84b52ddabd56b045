/*
 * Builds every chain of actor-to-slot choices, adding one actor at a time. A node's level is its
 * chain length, and only leaf nodes are kept in childList. Nodes are taken from and returned to a
 * queue pool to avoid allocation. Reset must run before the first actor is added, since it sets
 * isFirstActor and returns the previous leaves to the pool.
 */
using System.Collections;
using System.Collections.Generic;

public class SquadBonusGraph
{
    private Queue<SquadBonusNode> squadBonusNodePool;
    private List<SquadBonusNode> childList;
    private List<SquadBonusNode> newChildList;
    /// <summary>
    /// Starts false, so without a prior Reset the first actor goes to the extend branch and, with
    /// no leaves yet, adds nothing.
    /// </summary>
    private bool isFirstActor;

    public SquadBonusGraph()
    {
        squadBonusNodePool = new Queue<SquadBonusNode>(64);
        childList = new List<SquadBonusNode>(64);
        newChildList = new List<SquadBonusNode>(64);
    }

    private SquadBonusNode GetSquadBonusNodeFromPool()
    {
        if (squadBonusNodePool.Count > 0)
        {
            return squadBonusNodePool.Dequeue().GetFromPool();
        }
        return new SquadBonusNode().GetFromPool();
    }

    public void BackToPool(SquadBonusNode node)
    {
        squadBonusNodePool.Enqueue(node);
    }

    public void AddActorSlots(int actorIndex, List<int> actorSlots)
    {
        if (actorSlots.Count == 0)
        {
            return;
        }
        // The first actor seeds one level-1 root for each of its slots.
        if (isFirstActor)
        {
            for (int j = 0; j < actorSlots.Count; j++)
            {
                SquadBonusNode tempNode = GetSquadBonusNodeFromPool();
                tempNode.level = 1;
                tempNode.parentNode = null;
                tempNode.slotNumber = actorSlots[j];
                tempNode.hasChildrenNodes = false; 
                tempNode.actorIndex = actorIndex; 
                childList.Add(tempNode);
            }
            isFirstActor = false;
        }
        else
        {
            newChildList.Clear();
            for (int i = 0; i < actorSlots.Count; i++)
            {
                int slot = actorSlots[i];
                for (int j = 0; j < childList.Count; j++)
                {
                    // Each leaf whose chain accepts this slot for this actor gets a child one
                    // level deeper, so 2 slots and 3 leaves can yield up to 6 new leaves.
                    if (!childList[j].IsChainContainSlot(slot, actorIndex))
                    {
                        SquadBonusNode tempNode = GetSquadBonusNodeFromPool();
                        tempNode.level = childList[j].level + 1;
                        tempNode.parentNode = childList[j];
                        tempNode.slotNumber = slot;
                        tempNode.hasChildrenNodes = false;
                        tempNode.actorIndex = actorIndex;
                        childList[j].AddChild();
                        newChildList.Add(tempNode);
                    }
                }
            }
            // Leaves that gained no child stay, so a chain that cannot take this actor still
            // counts at its shorter length.
            for (int j = 0; j < childList.Count; j++)
            {
                if (!childList[j].HasChildrenNodes())
                {
                    newChildList.Add(childList[j]);
                }
            }
            // Swapping the lists reuses both buffers; newChildList is cleared at the start of the
            // next call.
            var tempList = childList;
            childList = newChildList;
            newChildList = tempList;
        }
    }

    public int GetMaximuMatchCount()
    {
        int maxLevel = 0;
        for (int i = 0; i < childList.Count; i++)
        {
            // The deepest leaf gives the longest chain; an empty graph returns 0.
            if (childList[i].level > maxLevel)
            {
                maxLevel = childList[i].level;
            }
        }
        return maxLevel;
    }

    public void Reset()
    {
        for (int i = 0; i < childList.Count; i++)
        {
            childList[i].BackToPoolRecursive(this);
        }
        childList.Clear();
        isFirstActor = true;
    }

    public HashSet<int> GetActorPlacemantBitMask()
    {
        HashSet<int> result = new HashSet<int>();
        for (int i = 0; i < childList.Count; i++)
        {
            // Identical masks from different leaves collapse into one entry.
            result.Add(childList[i].GetActorsBitMask());
        }
        return result;
    }
}
