/*
 * Exposes the polaroid camera UI's scene references through read-only properties and registers
 * itself in Singleton so other code can reach them. The canvas starts hidden on Awake.
 * PreviewHasPhoto is set from outside, and each time this component is enabled it decides whether
 * the tweet button is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class SUIPolaroid : MonoBehaviour {
    [SerializeField]
    private GameObject shutter;

    [SerializeField]
    private ObjectAsset camera_asset;

    [SerializeField]
    private GameObject canvas;

    [SerializeField]
    private GameObject dof_handle;

    [SerializeField]
    private GameObject brightness_handle;

    [SerializeField]
    private Image polaroid_preview;

    [SerializeField]
    private Image icon_preview;

    [SerializeField]
    private SoloFilledButton tweet_polaroid_button;





    public GameObject Shutter {
        get { return shutter; }
    }

    public ObjectAsset CameraAsset {
        get { return camera_asset; }
    }

    public GameObject Canvas {
        get { return canvas; }
    }

    public GameObject DOFHandle {
        get { return dof_handle; }
    }

    public GameObject BrightnessHandle {
        get { return brightness_handle; }
    }

    public Image PolaroidPreview {
        get { return polaroid_preview; }
    }

    /// <summary>
    /// Defaults to false, so the tweet button stays hidden until a caller marks that a photo
    /// exists.
    /// </summary>
    public bool PreviewHasPhoto { get; set; }

    public Image IconPreview {
        get { return icon_preview; }
    }

    public SoloFilledButton TweetPolaroidButton {
        get { return tweet_polaroid_button; }
    }

    void Awake() {
        Singleton.Instance.UIPolaroidManager = this;
        canvas.SetActive(false);
    }

    void OnEnable() {
        // The button's visibility is checked again only when the component is enabled, not at the
        // moment PreviewHasPhoto changes.
        if (Application.isPlaying) {
            if (PreviewHasPhoto) {
                tweet_polaroid_button.gameObject.SetActive(true);
            } else {
                tweet_polaroid_button.gameObject.SetActive(false);
            }
        }
    }

}
