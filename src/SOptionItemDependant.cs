/*
 * Shows go_linked_to_value only while the child Scrollbar, found even when inactive, is above
 * zero: 0 hides it, any other value shows it. Only value changes trigger this, not the starting
 * value.
 */
using UnityEngine;
using UnityEngine.UI;


public class SOptionItemDependant : MonoBehaviour {
    Scrollbar scrollbar_linked;

    [SerializeField]
    GameObject go_linked_to_value;

    void Start()
    {
        scrollbar_linked = GetComponentInChildren<Scrollbar>(true);

        if (scrollbar_linked != null)
        {
            scrollbar_linked.onValueChanged.AddListener(ValueChanged);
        }

    }

    public void ValueChanged(float _value)
    {
        if(_value == 0)
        {
            go_linked_to_value.SetActive(false);
        }else
        {
            go_linked_to_value.SetActive(true);
        }
    }



}
