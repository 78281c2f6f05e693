/*
 * Edit-mode tool that walks its own transform hierarchy and gives an SGUID to every node that has
 * an SISaveOnlyGUID or SISaveElement component. On Start outside play mode it only adds missing
 * SGUIDs. ForceRefreshFromButton first strips every SGUID from each node, logging duplicates and
 * empty ids, so marked nodes get a fresh component and unmarked nodes lose theirs. Both entry
 * points end with GUIUtility.ExitGUI.
 */
using UnityEngine;

[ExecuteInEditModeAttribute]
public class SGUIDCreatorManager : MonoBehaviour {

	public void Start () 
	{
		// Solo lo necesito en el editor
		if( !Application.isPlaying )
		{
			RefreshAllGUID();
		}
	}

	public void RefreshAllGUID()
	{
		RefreshGUIdOnElement(transform);

		// ExitGUI throws to abort the current GUI event, so it must run after the whole traversal
		// has finished.
		GUIUtility.ExitGUI();
	}

    public void ForceRefreshFromButton()
	{
		// From button we force every element have GUID (again)
		RefreshGUIdOnElement(transform, true);
		GUIUtility.ExitGUI();
	}
	 
	private void RefreshGUIdOnElement(Transform _trans, bool _from_button = false)
	{
		if( _from_button )
		{
            SGUID[] guid_instances = _trans.GetComponents<SGUID>();
            int guid_size = guid_instances.Length;

            if(guid_size > 1)
            {
                Debug.Log("objects has more than one guid " + _trans.name);
            }

            if (guid_size > 0)
            {
                // Walking backwards and destroying immediately removes every SGUID on the node, so
                // the checks below find none and add exactly one.
                for (int i = guid_size - 1; i >= 0; i--)
                {
                    try
                    {
                        if (guid_instances[i] != null)
                        {
							if(string.IsNullOrEmpty(guid_instances[i].GUID))
							{
								Debug.Log("In element GUID is empty " + _trans.name);
							}
                            DestroyImmediate(guid_instances[i]);
                        }
                        else
                        {
                            Debug.Log("Element GUID null in " + _trans);
                        }
                    }
                    catch (System.Exception e)
                    {
                        Debug.Log(e);
                    }
                }
            }
        }

		SISaveOnlyGUID save_only_guid = _trans.GetComponent<SISaveOnlyGUID>();
		
		if(save_only_guid != null)
		{
			if( _trans.GetComponent<SGUID>() == null )
			{
				_trans.gameObject.AddComponent<SGUID>();
			}
		}
		
		SISaveElement save_compl_data = _trans.GetComponent<SISaveElement>();
		
		if(save_compl_data != null)
		{
			if( _trans.GetComponent<SGUID>() == null )
			{
				_trans.gameObject.AddComponent<SGUID>();
			}
		}

		// Recursion is depth-first, parent before children, and passes down the same force flag.
		for (int i = 0; i < _trans.childCount; i++)
		{
            // Siempre llamada del padre para que todos pasen por aqui
			RefreshGUIdOnElement(_trans.GetChild(i), _from_button);
		}
	}

}
