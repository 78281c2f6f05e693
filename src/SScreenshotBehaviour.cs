/*
 * Captures polaroid photos. TakePhoto sets taking_photo and runs a 0.3 second shutter overlay,
 * during which the latest ghost's meshes sit on another layer. The next OnRenderImage call then
 * copies the frame and crops a photo_width × photo_height region from its centre. The result is
 * saved as a JPG under data_path, shown in the preview and handed as bytes to the side-mission
 * photo manager before the flag is cleared; other frames pass through unchanged.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SScreenshotBehaviour : MonoBehaviour
{
    [SerializeField]
    private int photo_width = Screen.width, photo_height = Screen.height;
    [SerializeField]
    private int orig_width = Screen.width, orig_height = Screen.height;

    private Camera polaroid_cam;

    private GameObject pic_canvas_test;

    public List<Texture2D> texture_list = new List<Texture2D>();

    private List<GameObject> canvas_photo_list = new List<GameObject>();


    private int photo_count;

    private bool taking_photo;


    private GameObject shutter_go;

    // Eventos para el tutorial
    public UnityEngine.Events.UnityEvent OnTakeShot = new UnityEngine.Events.UnityEvent();

    #region TEST_GHOST
    
    private List<SkinnedMeshRenderer> meshes = new List<SkinnedMeshRenderer>();

    #endregion TEST_GHOST

    IEnumerator coroutine;
    IEnumerator photo_coroutine;

    private string data_path;

    void Awake()
    {
        // The folder sits under Application.dataPath and is created here so the writes in
        // SaveAsFile find it.
        data_path = Application.dataPath + "/PolaroidShots/";

        if (!System.IO.Directory.Exists(data_path))
        {
            System.IO.Directory.CreateDirectory(data_path);
        }
        else
        {
            Debug.Log("Polaroid folder exists: " + data_path);
        }
    }

    // Use this for initialization
    void Start ()
    {
        // Buscar la cámara polaroid
        polaroid_cam = Singleton.Instance.CameraManager.GetCameraType(SCameraManager.CAMERATYPE.POLAROID_CAM);

        pic_canvas_test = base.transform.parent.GetComponentInChildren<Canvas>().gameObject;

        shutter_go = Singleton.Instance.UIPolaroidManager.Shutter;
    }

    public void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        // A capture happens on the first rendered frame after TakePhoto, since SaveTexturePostImg
        // clears taking_photo.
        if (taking_photo)
        {
            SaveTexturePostImg(src, dest);
        }
        else
        {
            Graphics.Blit(src, dest);
        }
    }

    public void TakePhoto()
    {
        // Without the polaroid camera found in Start, the request is ignored and taking_photo
        // stays unchanged.
        if (polaroid_cam == null)
        {
            return;
        }
        taking_photo = true;

        // A running shutter coroutine is stopped so the overlay timer restarts for the new shot.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }

        // Evento del tutorial, cuando se haga un disparo
        OnTakeShot.Invoke();

        // Hacer efecto de shutter
        coroutine = DoShutterEffect();
        StartCoroutine(coroutine);

    }

    public void StopPhoto()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
        // Cancels a pending capture and hides the shutter overlay at once.
        shutter_go.SetActive(false);
        taking_photo = false;
    }

    private IEnumerator DoShutterEffect()
    {
        shutter_go.SetActive(true);
        // While the shutter shows, the last ghost's skinned meshes sit on the TriggerCollider
        // layer; they go back to Default afterwards.
        HideGhostOnPolaroidCam();
        yield return new WaitForSeconds(0.3f);
        shutter_go.SetActive(false);
        ShowGhostOnPolaroidCam();
    }

    RenderTexture tempRt;
    public void SaveTexturePostImg(RenderTexture _src, RenderTexture _dest)
    {
        tempRt = RenderTexture.GetTemporary(orig_width, orig_height, 24);
        Graphics.Blit(_src, tempRt);
        Texture2D _ss = new Texture2D(photo_width, photo_height, TextureFormat.RGB24, false);

        int crop_x = 0;

        // Centre crop: with orig_width 1920 and photo_width 1280, crop_x is (1920 − 1280) / 2 =
        // 320; when the photo is larger than the source, the offset is 1 instead.
        if (orig_width - photo_width < 0)
        {
            crop_x = 1;
        }
        else
        {
            crop_x = (orig_width - photo_width) / 2;
        }

        int crop_y = 0;
        if (orig_height - photo_height < 0)
        {
            crop_y = 1;
        }
        else
        {
            crop_y = (orig_height - photo_height) / 2;
        }

        

        Debug.Log(crop_x + " x " + crop_y);

        Rect rect = new Rect(crop_x, crop_y, photo_width, photo_height);

        // ReadPixels copies the given rectangle of the currently active render target, and Apply
        // uploads the pixels so encoding and the sprite see them.
        _ss.ReadPixels(rect, 0, 0);
        _ss.Apply();

        texture_list.Add(_ss);

        _dest = null;

        RenderTexture.ReleaseTemporary(tempRt);

        tempRt.Release();

        tempRt = null;

        // With _dest set to null, the source is blitted straight to the screen.
        Graphics.Blit(_src, _dest);

        SaveAsFile(_ss);

        AddToPreview(_ss);

        // No está tomando fotos

        taking_photo = false;

        // Añadir foto a la lista
        AddPolaroidData(_ss);
    }

    private void SaveAsFile(Texture2D _ss)
    {
        byte[] bytes = _ss.EncodeToJPG();
        // The file name carries the current local time to the second.
        File.WriteAllBytes(data_path + "/Soloroid_" + System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".jpg", bytes);
    }

    private void AddPolaroidData(Texture2D _ss)
    {
        // Convert from Texture2D to byte[]
        var bytes = _ss.EncodeToJPG();

        // The photo is encoded to JPG again here, apart from the saved file, and paired with the
        // current mission container.
        PolaroidData polaroidData = new PolaroidData(Singleton.Instance.SideMissionPhotoManager.GetCurrentPolaroidContainer(), bytes);

        // Añadir data a la lista
        Singleton.Instance.SideMissionPhotoManager.AddPolaroidDataToList(polaroidData);
    }

    private void HideGhostOnPolaroidCam()
    {
        SGhostCharacter lastGhost = Singleton.Instance.GhostGenerator.LastGhostCreated;
        if (lastGhost == null)
        {
            return;
        }

        meshes.Clear();
        meshes.AddRange(lastGhost.GetComponentsInChildren<SkinnedMeshRenderer>());

        for (int i = 0; i < meshes.Count; i++)
        {
            meshes[i].gameObject.layer = LayerMask.NameToLayer("TriggerCollider");
        }
    }

    private void ShowGhostOnPolaroidCam()
    {
        SGhostCharacter lastGhost = Singleton.Instance.GhostGenerator.LastGhostCreated;
        if (lastGhost == null)
        {
            return;
        }

        // Restores only the meshes gathered by the last hide, and does nothing when there is no
        // ghost now.
        for (int i = 0; i < meshes.Count; i++)
        {
            meshes[i].gameObject.layer = LayerMask.NameToLayer("Default");
        }
    }

    private void AddToPreview(Texture2D _photo)
    {
        Sprite photo_spite = new Sprite();

        // The sprite covers the whole photo, with its pivot at the bottom-left corner and 100
        // pixels per unit.
        photo_spite = Sprite.Create(_photo, new Rect(0, 0, _photo.width, _photo.height), new Vector2(0, 0), 100);

        Singleton.Instance.UIPolaroidManager.PolaroidPreview.sprite = photo_spite;
        Singleton.Instance.UIPolaroidManager.PreviewHasPhoto = true;

        // Once a photo is in the preview, the TweetPolaroidButton is made visible.
        Singleton.Instance.UIPolaroidManager.TweetPolaroidButton.gameObject.SetActive(true);
    }

}
