/*
 * Static bool events for two purchase states, each raised through its own static helper.
 */
using UnityEngine;

public class EventPurchaser
{
    public delegate void OnStateCompraNoAds(bool state);
    public static event OnStateCompraNoAds onStateCompraNoAds;
    /// <summary>
    /// The null check skips raising the event when no handler is subscribed.
    /// </summary>
    public static void StateCompraNoAds(bool state) { if (onStateCompraNoAds != null) onStateCompraNoAds(state); }

    public delegate void OnStateConsumible(bool state);
    public static event OnStateConsumible onStateConsumible;
    public static void StateConsumible(bool state) { if (onStateConsumible != null) onStateConsumible(state); }
}
