/*
 * Base for goal trackers that EventsSystem stores under processorType. For each event, the system
 * asks SuitableEvent and then calls ProccessEvent on processors that accept it. A subclass calls
 * EventComplited when its goal is met, which fires the completion callbacks and queues the
 * processor for removal; EventsSystem applies that removal after the current dispatch. By default
 * a processor rejects every event and never reports itself completed.
 */
using UnityEngine;

public class BaseEventProcessor
{
    public SystemEventType processorType;

    protected Callbacks.EmptyCallback eventComplited;
    protected Callbacks.EmptyCallback eventFailed;

    public BaseEventProcessor(SystemEventType _type, Callbacks.EmptyCallback _eventComplited, Callbacks.EmptyCallback _eventFailed)
    {
        processorType = _type;
        eventComplited = _eventComplited;
        eventFailed = _eventFailed;
    }

    public virtual string ShortDescription
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual string FullDescription
    {
        get
        {
            return string.Empty;
        }
    }

    public virtual bool IsComplited
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// Adds to the constructor's callback rather than replacing it, so both fire on completion.
    /// </summary>
    public void SetComplitedEvent(Callbacks.EmptyCallback _eventComplited)
    {
        this.eventComplited += _eventComplited;
    }

    public void SetFailedEvent(Callbacks.EmptyCallback _eventFailed)
    {
        this.eventFailed += _eventFailed;
    }

    public virtual void ProccessEvent(BaseEvent eventToProcess)
    {
    }

    public virtual bool SuitableEvent(BaseEvent eventToProcess)
    {
        return false;
    }

    public virtual void EventComplited()
    {
        if (eventComplited != null)
        {
            eventComplited();
        }

        EventsSystem.RemoveProccessor(this);
    }

    /// <summary>
    /// Unlike EventComplited, this leaves the processor registered.
    /// </summary>
    public virtual void EventFailed()
    {
        if (eventFailed != null)
        {
            eventFailed();
        }
    }
}
