/*
 * Sends Unity Analytics custom events and registers itself on the Singleton in Awake so other code
 * can reach it. The archipelago variants add the current archipelago's name and its number, read
 * from Singleton.Instance.ActualArchipelago when the event is sent. The island variants also add
 * the IslandIndex from the nearest SNameIslandByOrder on the sender or its parents. Caller
 * parameters are merged after these keys, and every send passes through IsValidPlatform first.
 */
using UnityEngine;
using UnityEngine.Analytics;
using System.Collections.Generic;


public class SAnalyticsManager : MonoBehaviour {


	// Use this for initialization
    void Awake()
    {
        // Registering in Awake makes the manager available through Singleton before other scripts'
        // Start methods send events.
        Singleton.Instance.AnalyticsManager = this;
    }
	// Update is called once per frame
	public void Update () {
	}

    
    // Archipelago
    public void SendCustomEventByArchipelago(string _custom_event)
    {

        if (IsValidPlatform())
        {

            System.String event_name = _custom_event;
            Dictionary<string, object> dic = new Dictionary<string, object>();

            // ActualArchipelago must already be set on the Singleton when an archipelago or island
            // event is sent, since both keys read it here.
            dic.Add("Archipelago", Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString());
            dic.Add("ArchipelagoNum", ConvertArchToInt(Singleton.Instance.ActualArchipelago.TypeArchipelago));

            Analytics.CustomEvent(event_name, dic);
        }
    }

    // Archipelago
    public void SendCustomEventByArchipelago(string _custom_event, Dictionary<string, object> _params)
    {

        if (IsValidPlatform())
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();

            dic.Add("Archipelago", Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString());
            dic.Add("ArchipelagoNum", ConvertArchToInt(Singleton.Instance.ActualArchipelago.TypeArchipelago));

            // Caller parameters are added after the archipelago keys, so a key named Archipelago
            // or ArchipelagoNum in _params makes Dictionary.Add throw and no event is sent.
            foreach (KeyValuePair<string, object> params_x in _params)
            {
                dic.Add(params_x.Key, params_x.Value);
            }

            Analytics.CustomEvent(_custom_event, dic);
        }        
    }

    //Island

    public void SendCustomEventWithIslandInfo(string _custom_event, Transform _trans_sender)
    {
        // Without an SNameIslandByOrder on the sender or its parents, this overload sends nothing
        // and logs nothing, unlike the overload that takes parameters.
        if (_trans_sender.GetComponentInParent<SNameIslandByOrder>() != null)
        {
            if (IsValidPlatform())
            {
                System.String event_name = _custom_event;
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("Archipelago", Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString());
                dic.Add("ArchipelagoNum", ConvertArchToInt(Singleton.Instance.ActualArchipelago.TypeArchipelago));
                dic.Add("IslandIndex", _trans_sender.GetComponentInParent<SNameIslandByOrder>().IndexInArchipelago);
                       
                Analytics.CustomEvent(event_name, dic);
            }
        }  
    }

    //Island

    public void SendCustomEventWithIslandInfo(string _custom_event, Transform _trans_sender, Dictionary<string, object> _params)
    {

        if (_trans_sender.GetComponentInParent<SNameIslandByOrder>() != null) {

            if (IsValidPlatform())
            {
                Dictionary<string, object> dic = new Dictionary<string, object>();

                dic.Add("Archipelago", Singleton.Instance.ActualArchipelago.TypeArchipelago.ToString());
                dic.Add("ArchipelagoNum", ConvertArchToInt(Singleton.Instance.ActualArchipelago.TypeArchipelago));
                dic.Add("IslandIndex", _trans_sender.GetComponentInParent<SNameIslandByOrder>().IndexInArchipelago);
                
                // As in the archipelago overload, a key in _params that repeats Archipelago,
                // ArchipelagoNum or IslandIndex makes Add throw.
                foreach (KeyValuePair<string, object> params_x in _params)
                {
                    dic.Add(params_x.Key, params_x.Value);
                }

                Analytics.CustomEvent(_custom_event, dic);
            }
        }
        else
        {
            Debug.LogError("Object sending analytic is not placed in a valid island");
        }
    }


    public void SendCustomEvent(string _custom_event)
    {
        if (IsValidPlatform())
        {
            Analytics.CustomEvent(_custom_event);
        }
    }

    public void SendCustomEvent(string _custom_event, Dictionary<string, object> _params)
    {
        if (IsValidPlatform())
        {
            Analytics.CustomEvent(_custom_event, _params);
        }
    }


    #region Utils

    /// <summary>
    /// Returns true, so every send method reaches Analytics.CustomEvent.
    /// </summary>
    private bool IsValidPlatform()
    {
        return true;
    }

    public int ConvertArchToInt(TYPE_ARCHIPELAGO _type_arch)
    {

        // Shifts the enum's underlying value up by one, so the member with value 0 is reported as
        // 1 and the member with value 2 as 3.
        return (int)_type_arch + 1;
    }
    #endregion
}
