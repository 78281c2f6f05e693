/*
 * Ordered event made of 15 UnityEvents, one per priority. Invoke calls them from priority 1 to 15,
 * so listeners added with a lower order run earlier.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class SPriorityEvent {

    private const int max_priority = 15;

    List<UnityEvent> list_events=new List<UnityEvent>();

    public SPriorityEvent() {
        for (int i = 0; i < max_priority; i++) {
            list_events.Add(new UnityEvent());
        }
    }

    public void AddListener(UnityAction _action,int _order=10) {
        // Out-of-range orders are clamped: 0 goes to priority 1 and 20 goes to priority 15. The
        // default of 10 lands in the tenth bucket.
        _order = Mathf.Clamp(_order, 1, max_priority);
        list_events[_order-1].AddListener(_action);
    }
    
    public void RemoveAllListener() {
        // Clearing and refilling keeps exactly 15 buckets, which Invoke indexes directly.
        list_events.Clear();
        for (int i = 0; i < max_priority; i++) {
            list_events.Add(new UnityEvent());
        }
    }

    public void RemoveListener(UnityAction _action_to_remove) {
        for (int i = 0; i < list_events.Count; i++) {
            list_events[i].RemoveListener(_action_to_remove);
        }
    }

    public void Invoke() {
        for (int i = 0; i < max_priority; i++) {
            list_events[i].Invoke();
        }
    }
}
