/*
 * Keeps the player's parcels as one entry per container name, each with a count. Additions merge
 * into an existing entry, single removals decrement and drop the entry at zero, and Count sums all
 * counts. The change event and the waiting flag are static, so every keeper shares them.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

[Serializable]
public class PlayerParcelsKeeper
{
    public List<ParcelModel> Parcels;
    public static event Callbacks.EmptyCallback OnParcelCountChanged;

    public PlayerParcelsKeeper()
    {
        this.Parcels = new List<ParcelModel>();
        // Constructing any keeper resets the shared static waiting flag to false.
        IsWaitingParcel = false;
    }

    public static bool IsWaitingParcel { get; private set; }

    public void Add(List<ParcelModel> _parcels)
    {
        foreach (var item in _parcels)
        {
            // Per-item events are suppressed, and one event is raised after the whole batch, even
            // when the batch is empty.
            this.Add(item.ContainerName, item.count, false);
        }

        if (OnParcelCountChanged != null)
        {
            OnParcelCountChanged();
        }
    }

    public void Add(string _containerName, int _count = 1, bool sendParcelChangeEvent = true)
    {
        // Names are compared with case-sensitive String.Equals.
        ParcelModel exist = Parcels.FirstOrDefault(p => p.ContainerName.Equals(_containerName));

        if (exist != null)
        {
            exist.count += _count;
        }
        else
        {
            Parcels.Add(new ParcelModel { ContainerName = _containerName, count = _count });
        }

        if (sendParcelChangeEvent)
        {
            if (OnParcelCountChanged != null)
            {
                OnParcelCountChanged();
            }
        }
    }

    public ParcelModel GetFirst()
    {
        if (Parcels.Count == 0)
            return null;

        return Parcels[0];
    }

    /// <summary>
    /// Drops the whole entry regardless of its count and raises no change event.
    /// </summary>
    public void RemoveAll(string _containerName)
    {
        ParcelModel exist = Parcels.FirstOrDefault(p => p.ContainerName.Equals(_containerName));
        if (exist == null)
        {
            Logger.LogWarning("remove not exist parcel");
            return;
        }

        Parcels.Remove(exist);
    }

    public void Remove(string _containerName)
    {
        if (Parcels.Count == 0)
        {
            Logger.LogWarning("remove not exist parcel");
            return;
        }

        ParcelModel exist = Parcels.FirstOrDefault(p => p.ContainerName.Equals(_containerName));
        if (exist == null)
        {
            Logger.LogWarning("remove not exist parcel");
            return;
        }

        // A count of 2 becomes 1 and the entry stays; at a count of 1 the entry is removed.
        if (exist.count > 1)
        {
            exist.count--;
        }
        else
        {
            Parcels.Remove(exist);
        }

        if (OnParcelCountChanged != null)
        {
            OnParcelCountChanged();
        }
    }

    public int Count
    {
        get
        {
            return Parcels.Sum(p => p.count);
        }
    }

    public static void SetWaitingParcel(bool value)
    {
        Debug.Log("SetWaitingParcel: " + value);
        IsWaitingParcel = value;
    }
}
