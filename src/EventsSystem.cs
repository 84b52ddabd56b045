/*
 * Static dispatcher that keeps processors in lists keyed by SystemEventType and sends each event
 * to the list that matches its eventType. ProccessEvent asks every processor in that list
 * SuitableEvent and calls ProccessEvent on those that accept. Completed processors request
 * removal; the request is queued in listToRemove and applied only after the loop, so the list is
 * never changed during enumeration. All state is static and shared across the program.
 */
using System.Collections.Generic;
using UnityEngine;

public static class EventsSystem
{
    private static Dictionary<SystemEventType, List<BaseEventProcessor>> eventProccesors = new Dictionary<SystemEventType, List<BaseEventProcessor>>();
    private static List<BaseEventProcessor> listToRemove = new List<BaseEventProcessor>();

    public static void AddProccessor(BaseEventProcessor _eventProcessor)
    {
        if (_eventProcessor == null)
        {
            return;
        }

        // A processor that is already completed is not registered, so a finished goal does not
        // track again.
        if (_eventProcessor.IsComplited)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.Achievement, "processor complited, skip = ", _eventProcessor.GetType());
            return;
        }

        // A list is created the first time a type is added; adding the same processor twice would
        // make it run twice per event.
        if (!eventProccesors.ContainsKey(_eventProcessor.processorType))
        {
            eventProccesors.Add(_eventProcessor.processorType, new List<BaseEventProcessor>());
        }
        eventProccesors[_eventProcessor.processorType].Add(_eventProcessor);
        Logger.Log(LogMode.Normal, LoggerLogType.Achievement, "processor added = ", _eventProcessor.GetType());
    }

    public static void RemoveProccessor(BaseEventProcessor _eventProcessor)
    {
        if (_eventProcessor == null)
        {
            Logger.Log("trying to remove NULL processor ");
            return;
        }
        
        // Removal is deferred because EventComplited calls this inside ProccessEvent's foreach,
        // and removing there would invalidate the enumerator.
        listToRemove.Add(_eventProcessor);
    }

    public static void ProccessEvent(BaseEvent _eventToProcces)
    {
        // An event type with no registered list returns here, running neither pending removals nor
        // analytics.
        if (!eventProccesors.ContainsKey(_eventToProcces.eventType))
        {
            return;
        }

        List<BaseEventProcessor> processors = eventProccesors[_eventToProcces.eventType];
        foreach (BaseEventProcessor processor in processors)
        {
            if (processor != null && processor.SuitableEvent(_eventToProcces))
            {
                processor.ProccessEvent(_eventToProcces);
            }
        }

        DoRemoveProccessors();

        SendAnaliticsData(_eventToProcces);
    }

    public static void SendAnaliticsData(BaseEvent _eventToProcces)
    {
    }

    private static void DoRemoveProccessors()
    {
        foreach (BaseEventProcessor processor in listToRemove)
        {
            if (eventProccesors.ContainsKey(processor.processorType))
            {
                // List.Remove drops only the first matching entry.
                eventProccesors[processor.processorType].Remove(processor);
            }
            else
            {
                Logger.Log("trying to remove not added processor ", processor.processorType);
            }
        }

        listToRemove.Clear();
    }
}
