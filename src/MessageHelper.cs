/*
 * Routes named notices to listeners whose delegate signature matches the broadcast. All listeners
 * live in one dictionary keyed by MessageName and stored as untyped Delegate, so handlers of
 * different argument counts can share the table. The typed AddListener and RemoveListener
 * overloads feed the private Add and Remove. Each Broadcast overload casts the stored delegate
 * back to its own handler type and calls it only if the cast succeeds.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Passes in-game notices, by MessageName, to the handlers listening for that name.
/// </summary>
public static class MessageHelper
{
    /// <summary>
    /// Values are stored as Delegate so that handlers with zero, one, two or four arguments fit one
    /// table.
    /// </summary>
    private static Dictionary<MessageName, Delegate> ms_kListeners = new Dictionary<MessageName, Delegate>();

    private static void Add(MessageName eName, Delegate kHandler)
    {
        Delegate kOld;
        ms_kListeners.TryGetValue(eName, out kOld);
        // Delegate.Combine throws ArgumentException when the stored and new delegate types differ,
        // so the first listener for a name fixes the signature every later listener for that name
        // must use.
        ms_kListeners[eName] = Delegate.Combine(kOld, kHandler);
    }

    private static void Remove(MessageName eName, Delegate kHandler)
    {
        Delegate kOld;
        if (ms_kListeners.TryGetValue(eName, out kOld))
        {
            // Removing the last handler leaves null stored under the name.
            ms_kListeners[eName] = Delegate.Remove(kOld, kHandler);
        }
    }

    private static Delegate Get(MessageName eName)
    {
        Delegate kHandler;
        ms_kListeners.TryGetValue(eName, out kHandler);
        return kHandler;
    }

    public static void AddListener(MessageName eName, MessageHandler kHandler)
    {
        Add(eName, kHandler);
    }

    public static void AddListener<T>(MessageName eName, MessageHandler<T> kHandler)
    {
        Add(eName, kHandler);
    }

    public static void AddListener<T1, T2>(MessageName eName, MessageHandler<T1, T2> kHandler)
    {
        Add(eName, kHandler);
    }

    public static void AddListener<T1, T2, T3, T4>(MessageName eName, MessageHandler<T1, T2, T3, T4> kHandler)
    {
        Add(eName, kHandler);
    }

    public static void RemoveListener(MessageName eName, MessageHandler kHandler)
    {
        Remove(eName, kHandler);
    }

    public static void RemoveListener<T>(MessageName eName, MessageHandler<T> kHandler)
    {
        Remove(eName, kHandler);
    }

    public static void RemoveListener<T1, T2>(MessageName eName, MessageHandler<T1, T2> kHandler)
    {
        Remove(eName, kHandler);
    }

    public static void RemoveListener<T1, T2, T3, T4>(MessageName eName, MessageHandler<T1, T2, T3, T4> kHandler)
    {
        Remove(eName, kHandler);
    }

    public static void Broadcast(MessageName eName)
    {
        // A stored delegate of another signature makes the cast yield null, so the broadcast does
        // nothing. For example, with a MessageHandler<FadeOP> listening, calling Broadcast(name)
        // with no argument reaches no one.
        MessageHandler kHandler = Get(eName) as MessageHandler;
        if (kHandler != null)
        {
            kHandler();
        }
    }

    public static void Broadcast<T>(MessageName eName, T arg)
    {
        // The type arguments must match the listener's exactly; passing an argument of a derived
        // type with a different T fails the cast and the broadcast is skipped.
        MessageHandler<T> kHandler = Get(eName) as MessageHandler<T>;
        if (kHandler != null)
        {
            kHandler(arg);
        }
    }

    public static void Broadcast<T1, T2>(MessageName eName, T1 arg1, T2 arg2)
    {
        MessageHandler<T1, T2> kHandler = Get(eName) as MessageHandler<T1, T2>;
        if (kHandler != null)
        {
            kHandler(arg1, arg2);
        }
    }

    public static void Broadcast<T1, T2, T3, T4>(MessageName eName, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        MessageHandler<T1, T2, T3, T4> kHandler = Get(eName) as MessageHandler<T1, T2, T3, T4>;
        if (kHandler != null)
        {
            kHandler(arg1, arg2, arg3, arg4);
        }
    }
}
