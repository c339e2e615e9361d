/*
 * Keeps one combined delegate per message type in a static dictionary. Adding appends to the chain
 * and removing takes out the last matching delegate. Sending invokes the whole chain in the order
 * added and does nothing for a type with no listeners.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Message hub: each message type holds one multicast callback.
/// </summary>
public static class SendMessageCenter
{
    private static readonly Dictionary<E_MessageType, Action> dicMessage = new Dictionary<E_MessageType, Action>();

    public static void AddMessageListener(E_MessageType type, Action action)
    {
        dicMessage.TryGetValue(type, out Action old);
        // On the first add, old is null, and null + action gives just action.
        dicMessage[type] = old + action;
    }

    public static void RemoveMessageListener(E_MessageType type, Action action)
    {
        if (dicMessage.TryGetValue(type, out Action old))
        {
            // Removing the last listener leaves null under the key, which SendMessage treats as no
            // listeners.
            dicMessage[type] = old - action;
        }
    }

    public static void RemoveAllListenerByMessage(E_MessageType type)
    {
        dicMessage.Remove(type);
    }

    public static void SendMessage(E_MessageType type)
    {
        dicMessage.TryGetValue(type, out Action action);
        action?.Invoke();
    }
}
