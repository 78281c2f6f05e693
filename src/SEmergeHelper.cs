/*
 * Keeps an emerging flag whose clearing notifies the islands manager, and moves every
 * SPuzzleEmerge under this object to its final or initial position in one call.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Helper for the destination point when a new island emerges.
/// </summary>
public class SEmergeHelper : MonoBehaviour
{

    private bool is_emerging;
    public bool IsEmerging
    {
        get { return is_emerging; }
        // Every assignment of false, even when the flag is already false, calls IslandEmerged
        // again; assigning true only stores the flag.
        set { is_emerging = value;
            if (!is_emerging)
                Singleton.Instance.IslandsManager.IslandEmerged();
        }
    }

    public UnityEvent OnIslandEmerged = new UnityEvent();

    public void EmergeAll()
    {
        // GetComponentsInChildren also returns this object's own SPuzzleEmerge components, and
        // with no argument it skips inactive children.
        SPuzzleEmerge[] emergers = this.GetComponentsInChildren<SPuzzleEmerge>();
        foreach(SPuzzleEmerge _emerger in emergers)
        {
            _emerger.GoToFinalPos();
        } 
    }

    public void SubMergeAll()
    {
        SPuzzleEmerge[] emergers = this.GetComponentsInChildren<SPuzzleEmerge>();
        foreach (SPuzzleEmerge _emerger in emergers)
        {
            _emerger.GoToInitialPos();
        }
    }


}
