/*
 * Runs the energy-stick tutorial on an island. It registers itself in Singleton, builds its module
 * list, fills each module's text for the current input type and starts the sequence after a delay.
 * The modules reach back through Singleton for the helpers, the two boxes, the island-wide pull
 * lock, the visibility coroutine and the timed callbacks. boxes_on_island is gathered once in
 * Awake, and ChangeBoxesBeAbleToBePulled acts only on that list.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class SEnergyStickTutorial : STutorialBase, SICustomClampedPositions
{
    [SerializeField]   private       GameObject               first_helper;
    [SerializeField]   private       GameObject               second_helper;
    [SerializeField]   private       GameObject               default_box;
    [SerializeField]   private       GameObject               wind_box;
    /// <summary>
    /// Filled once in Awake, so boxes added to the island later are not in it.
    /// </summary>
    private                          List<SBaseBox>           boxes_on_island = new List<SBaseBox>();
    private                          System.Collections.IEnumerator        box_visibility_routine;
    private          float                    dot;
    public                           UnityEvent               OnBoxIsVisible  = new UnityEvent();


    [SerializeField] private         float                    tutorial_delay = 2.0f;
    

    private   List<SClampedPosition>  list_custom_clamped_positions = new List<SClampedPosition>();

    public GameObject              FirstHelperGO { get { return first_helper;} }
    public GameObject              SecondHelperGO { get { return second_helper;} }
    public GameObject              DefaultBox { get { return default_box;} }
    public GameObject              WindBox { get { return wind_box;} }

    private void                    Awake()
    {
        Singleton.Instance.EnergyStickTutorialManager = this;

        // RefreshTexts pairs text chunk i with module i, so the order here must match the chunk
        // order under subkey.
        module_list.Add(new SESTAimModule());
        module_list.Add(new SESTPlaceBoxModule());
        module_list.Add(new SESTEndTutorialModule());

        GetAllBoxesOnIsland();
    }

    public override void    Start()
    {
        base.Start();
        RefreshTexts();
    }

    private void                    Update()
    {
        
    }

    private void                    GetAllBoxesOnIsland()
    {
        // Inactive boxes are skipped, because GetComponentsInChildren is called without
        // includeInactive.
        boxes_on_island.AddRange(transform.GetComponentInParent<SIslandLogic>().GetComponentsInChildren<SBaseBox>());
    }

    public void                     ChangeBoxesBeAbleToBePulled(bool _b)
    {
        for(int i = 0; i < boxes_on_island.Count; ++i)
        {
            boxes_on_island[i].CanBePulled = _b;
        }
    }

    public void                    PreStartTutorialLogic()
    {
        transform.GetComponentInParent<SStarfallIslandBehaviour>().ForceStarFall(20.0f);
        Singleton.Instance.InputManager.ClearMaskInput();
        List<string> mask = new List<string>();
        Singleton.Instance.InputManager.MaskInput(mask);
        // StartTutorial fires tutorial_delay seconds later (2.0 by default) while the empty mask
        // is in place.
        TutorialWaitSeconds(StartTutorial, tutorial_delay);
    }

    public override void            StartTutorial()
    {
        // A second call, such as the delayed one, does nothing once tutorial_launched is true.
        if (tutorial_launched) return;

        first_helper.SetActive(false);
        second_helper.SetActive(false);

        base.StartTutorial();

        Singleton.Instance.UI_Manager.HideAllUI();
    }

    public override void            NextTutorialModule()
    {
        base.NextTutorialModule();
    }

    public override void            OnInputButtonADown()
    {
        base.OnInputButtonADown();
    }

    public void                        StartBoxVisibilityRoutine()
    {
        // Any running check is stopped first, so only one visibility routine runs and each start
        // raises OnBoxIsVisible at most once.
        if (box_visibility_routine != null)
        {
            StopCoroutine(box_visibility_routine);
            box_visibility_routine = null;
        }

        box_visibility_routine = HelperInViewCheck();
        StartCoroutine(box_visibility_routine);
    }

    IEnumerator                        HelperInViewCheck()
    {
        Renderer                    helper_renderer = second_helper.GetComponentInChildren<Renderer>();
        // The camera is read once when the routine begins and reused every frame.
        Camera                        cam = Singleton.Instance.CameraManager.GetCurrentCamera();
        while (true)
        {
            yield return null;

            if (helper_renderer.isVisible)
            {
                Debug.DrawLine(helper_renderer.transform.position, helper_renderer.transform.position + (cam.transform.position - helper_renderer.transform.position), Color.blue);
                // Casts a ray from the helper toward the camera, limited to their distance and to
                // the IslandTerrain layer; a hit means terrain blocks the view, so this frame is
                // skipped.
                if (Physics.Raycast(helper_renderer.transform.position, (cam.transform.position - helper_renderer.transform.position).normalized, Vector3.Distance(helper_renderer.transform.position, cam.transform.position), 1 << LayerMask.NameToLayer("IslandTerrain"))) continue;

                Vector3                    viewport_pos = cam.WorldToViewportPoint(helper_renderer.transform.position);

                Vector3 dir = (helper_renderer.transform.position - Singleton.Instance.CharacterController.transform.position).normalized;
                Vector3 dir2 = (cam.transform.position - Singleton.Instance.CharacterController.transform.position).normalized;
                // Both directions are flattened to the horizontal plane. A dot above 0.7 means
                // they are less than about 45.6 degrees apart. The viewport test keeps the helper
                // out of the left and bottom 20 percent of the view.
                dir.y = dir2.y = 0;
                dot = Vector3.Dot(dir.normalized, dir2.normalized);

                if (Singleton.Instance.CameraController.Moving == false && dot > 0.7f && viewport_pos.y > 0.2f && viewport_pos.x > 0.2f)
                {
                    break;

                }
            }
        }

        // Raised once after the loop breaks, after which the coroutine ends.
        OnBoxIsVisible.Invoke();
    }

    public List<SClampedPosition>       ReturnCustomClampedPositions()
    {
        // Returns the live list, so callers see later changes made by CreateFirstClampedPositions.
        return list_custom_clamped_positions;
    }
    public void                         CreateFirstClampedPositions()
    {
        list_custom_clamped_positions.Clear();
        // One entry half a unit above the helper along its own up axis, using the helper's
        // rotation.
        list_custom_clamped_positions.Add(new SClampedPosition(FirstHelperGO.transform.position + FirstHelperGO.transform.up * 0.5f, FirstHelperGO.transform.rotation, 10));
    }

    public void                         CreateSecondFaseClampedPositions()
    {
    }

    public void                     TutorialWaitSeconds(UnityAction _callback, float _t)
    {
        StartCoroutine(TutorialWait(_callback, _t));
    }

    IEnumerator                     TutorialWait(UnityAction _callback, float _t)
    {
        // WaitForSeconds uses scaled time, so a time scale of 0 holds the callback back.
        yield return new WaitForSeconds(_t);

        _callback();
    }

    public override void            RefreshTexts()
    {
        var                            input_type = Singleton.Instance.InputManager.GetActualType(); 
        switch (input_type)
        {
            case InputManager.INPUT_TYPE.MOUSE:
                texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials_keyboard", subkey);
                break;
            case InputManager.INPUT_TYPE.GAMEPAD:
                texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials", subkey);
                break;
            default:
                texts = Singleton.Instance.TextManager.GetChunkTextList("tutorials", subkey);
                break;
        }

        // texts.Count must not exceed module_list.Count (three here), or module_list[i] throws;
        // modules past the last chunk keep their previous text.
        for (int i = 0; i < texts.Count; ++i)
        {
            module_list[i].text_list.Clear();
            module_list[i].text_list.AddRange(texts[i]); 
        }
    }
}
