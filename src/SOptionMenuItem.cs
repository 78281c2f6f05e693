/*
 * Option menu entry with a text label. Start normalises the label, so "#Music" becomes "music".
 * The hull highlight is looked for only under the label, so an option without a label never gets
 * one.
 */
using UnityEngine;
using UnityEngine.UI;

public class SOptionMenuItem : SBaseMenuItem {
    [SerializeField]
    protected Text text_option_name;

    public override void Start()
    {
        base.Start();

        if (text_option_name != null)
        {
            text_option_name.text = text_option_name.text.ToLower();

            text_option_name.text = text_option_name.text.Replace("#", string.Empty);
        }

        
    }

    /// <summary>
    /// Same first-"Hull"-tag search as the base, limited to the label's children; the hull found
    /// stays hidden until Over shows it.
    /// </summary>
    protected override void FindHullImage()
    {
        if (text_option_name == null)
        {
            return;
        }

        if (image_hull != null)
        {
            return;
        }

        Image[] _images = text_option_name.transform.GetComponentsInChildren<Image>();

        for (int i = 0; i < _images.Length; i++)
        {
            if (_images[i].transform.CompareTag("Hull"))
            {
                image_hull = _images[i];
                break;
            }
        }

        if (image_hull != null)
        {
            image_hull.gameObject.SetActive(false);
        }
    }

    public override void Over()
    {
        base.Over();
    }

    public override void OverOff()
    {
        base.OverOff();
    }
    
    
}
