/*
 * Plays the two-stage end credits: a fading in-game sequence, then a scrolling full-screen roll.
 * Text comes from the text manager's "credits" type, where each CATEGORYn key holds a
 * CATEGORY_NAME and NAME1 to NAMEk, built from Resources prefabs into the in-game panel.
 * FadeCoroutineIngame fades each chunk in, holds it, fades it out and calls NextChunk until all
 * categories are shown, then it can start the roll. The roll fades in a background, blocks input
 * and UI, scrolls toward FinalTransform over credits_time seconds with Wwise state changes near
 * the end, and finally loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SCreditsManager : MonoBehaviour
{
    /// <summary>
    /// Number of credit categories; current_category counts from 1 up past this value.
    /// </summary>
    private int num_chunks;
    private int current_category = 1;
    [SerializeField]
    float fade_time = 2;
    [SerializeField]
    float showing_time = 3;

    [SerializeField]
    float credits_time = 250.0f;
    float chunk_time = 3.0f;
    [SerializeField]
    Font credits_font;

    CanvasGroup ingame_panel,rollup_background_panel;
    RectTransform rollup_block_panel;
    bool start_roll_up_after;
    RectTransform final_rect_transform;
    /// <summary>
    /// Every Text object of the current chunk; all are destroyed before the next chunk is built.
    /// </summary>
    List<GameObject> new_lines = new List<GameObject>();

    public UnityEvent OnWhiteCreditsFinished = new UnityEvent();

    bool end_of_credits_state = false;
    bool fade_credits_state = false;


    void Awake() 
    {
        // Registered in Awake, so other components can reach it from their own Start.
        Singleton.Instance.CreditsManager = this;
    }

    void Start()
    {
        num_chunks = Singleton.Instance.TextManager.GetNumKeysInsideType("credits");
        ingame_panel = TGScriptUtils.GetFirstTransformInChildsByName(transform, "InGameCreditsPanel").GetComponent<CanvasGroup>();
        ingame_panel.alpha = 0.0f;
        rollup_background_panel = TGScriptUtils.GetFirstTransformInChildsByName(transform, "RollUpCreditsBackground").GetComponent<CanvasGroup>();
        rollup_background_panel.alpha = 0.0f;

        rollup_background_panel.transform.parent.gameObject.SetActive(true);
        rollup_block_panel = TGScriptUtils.GetFirstTransformInChildsByName(transform, "RollUpCreditsPanel").GetComponent<RectTransform>();
        final_rect_transform = TGScriptUtils.GetFirstTransformInChildsByName(transform, "FinalTransform").GetComponent<RectTransform>();

        // Forces FinalTransform's y to be positive; RollupCoroutine uses that y as the total
        // scroll distance.
        Vector2 ff = new Vector2(0, Mathf.Abs(final_rect_transform.anchoredPosition.y));
        final_rect_transform.anchoredPosition = ff;
        SetCreditsFont();
    }

    void Update()
    {
    }

    void SetCreditsFont() {
        Text[] texts = GetComponentsInChildren<Text>();

        if (credits_font != null)
        {
            foreach (Text text in texts)
            {
                text.font = credits_font;
            }
        }
        else {
            Debug.LogError("credits_font must be set in UICreditsManager");
        }
       
    }
    /// <summary>
    /// With _start_roll_up_after false, the sequence stops after the in-game credits and only
    /// OnWhiteCreditsFinished fires.
    /// </summary>
    public void StartInGameCredits(bool _start_roll_up_after = true)
    {
		AkSoundEngine.PostEvent ("EStartWhiteCredits",this.gameObject);
		Debug.Log("WhiteCredits");
        start_roll_up_after = _start_roll_up_after;
        NextChunk();
    }

    void NextChunk() {
        DestroyChunk();

        GameObject new_category = Instantiate((GameObject)(Resources.Load("Credits/InGame/Category")));
        new_category.transform.SetParent(ingame_panel.transform);
        new_category.transform.localScale = new Vector3(1, 1, 1);
        new_category.name = "Category";
        new_category.GetComponent<Text>().text = "" + Singleton.Instance.TextManager.GetText("credits", "CATEGORY" + current_category, "CATEGORY_NAME");
        

        if (credits_font != null)
        {
            new_category.GetComponent<Text>().font = credits_font;
        }
        new_lines.Add(new_category);
        // CATEGORY_NAME is itself one of the subkeys, hence the minus one; for example, four
        // subkeys yield NAME1 to NAME3.
        int num_names = Singleton.Instance.TextManager.GetNumSubkeysInsideType("credits", "CATEGORY" + current_category) - 1;
        
        for (int j = 0; j < num_names; j++) {
            GameObject new_name = Instantiate((GameObject)(Resources.Load("Credits/InGame/Name")));
            new_name.transform.SetParent(ingame_panel.transform);
            new_name.transform.localScale = new Vector3(1, 1, 1);
            new_name.name = "Name" + (j + 1);
            new_name.GetComponent<Text>().text = "" + Singleton.Instance.TextManager.GetText("credits", "CATEGORY" + current_category, "NAME" + (j + 1));

            if (credits_font != null)
            {
                new_name.GetComponent<Text>().font = credits_font;
            }
            new_lines.Add(new_name);
        }
        // Advanced before the fade starts, so the later check compares the next category with
        // num_chunks. With 4 chunks, after category 4 it becomes 5 and the sequence ends.
        current_category ++;
        StartCoroutine(FadeCoroutineIngame(fade_time, 0.0f, 1.0f));

    }

    void DestroyChunk()
    {
        foreach (GameObject go in new_lines)
        {
            Destroy(go);
        }
        new_lines.Clear();
    }
        
	IEnumerator FadeCoroutineIngame(float _fade_time, float _init, float _final)
    {
        float elapsedTime = 0.0f;
        float initAlpha = _init;
        while (true)
        {
            elapsedTime += Time.deltaTime;
            // t can pass 1 on the last frame; Lerp clamps it, and the exact final alpha is set
            // just below.
            float t = elapsedTime / _fade_time;
            ingame_panel.alpha = Mathf.Lerp(initAlpha, _final, t);
            if (elapsedTime >= _fade_time)
            {
                ingame_panel.alpha = _final;
                // A completed fade-in holds for showing_time and then starts a fade-out. A
                // completed fade-out waits half of fade_time (1 s by default) before the next
                // chunk or the ending.
                if (_final == 1.0f)
                {
                    yield return new WaitForSeconds(showing_time);
                    StartCoroutine(FadeCoroutineIngame(fade_time, 1.0f, 0.0f));
                }
                else
                {
                    yield return new WaitForSeconds(fade_time/2.0f);
                    if (current_category <= num_chunks)
                    {
                        NextChunk();
                    }
                    else
                    {
                        if (start_roll_up_after)
                        {
                            // Reset so that the in-game sequence could run again from the first
                            // category.
                            current_category = 1;
                            StartRollUpCredits();
                        }
                        if (OnWhiteCreditsFinished != null)
                            OnWhiteCreditsFinished.Invoke();

						AkSoundEngine.PostEvent ("EFinishWhiteCredits",this.gameObject);
                    }
                }
                break;
            }
            yield return null;
        }
    }

	IEnumerator FadeCoroutineRollup(float _fade_time, float _init, float _final)
    {
        float elapsedTime = 0.0f;
        float initAlpha = _init;
        while (true)
        {
            elapsedTime += Time.deltaTime;
            float t = elapsedTime / _fade_time;
            rollup_background_panel.alpha = Mathf.Lerp(initAlpha, _final, t);
            if (elapsedTime >= _fade_time)
            {
                rollup_background_panel.alpha = _final;
                // The scroll begins only once the background is fully opaque.
                StartRollingUp();
                break;
            }
            yield return null;
        }
    }
    public void StartRollUpCredits()
    {
        StartCoroutine(FadeCoroutineRollup(2.0f, 0.0f, 1.0f));
		AkSoundEngine.PostEvent ("EStartBlackCredits",this.gameObject);
		Debug.Log("BlackCredits");

    }

    public void BlockAllLogicAndHideUI() {
        Singleton.Instance.WorldInteraction.StopWorldInteraction();
        Singleton.Instance.WorldInteraction.ForceRefresh(true);
        Singleton.Instance.CharacterManager.IsInputBlocked = true;
        Singleton.Instance.CharacterManager.IsMovementBlocked = true;
        Singleton.Instance.InputManager.EnqueReceiver(this.gameObject);
        Singleton.Instance.UI_Manager.HideAllUI();
		Singleton.Instance.EmojiManager.Hide();
    }
    void StartRollingUp()
    {
        // Turns off the gameplay camera, then blocks interaction, input and the HUD for the whole
        // roll.
        Singleton.Instance.CameraController.SetCamera(false);
        StartCoroutine(RollupCoroutine(credits_time));

        BlockAllLogicAndHideUI();
    }

    IEnumerator RollupCoroutine(float _time)
    {
        Vector2 aux_vector = new Vector2(0,0);
        // Position is linear in time, so with Lerp clamping at 1 the panel lands exactly on
        // FinalTransform's y after _time seconds and the loop ends.
        float panel_height = final_rect_transform.anchoredPosition.y;
        float current_time = 0;
        double perc = 0;
        while (true)
        {
            current_time += Time.deltaTime;

            // With the default 250 s, the END state is set after 120 s, and the FADE state plus
            // its event after 235 s. Each flag makes its change happen once.
            if (end_of_credits_state == false && current_time > _time - 130.0f) {
                Debug.Log("Credits state end");
                end_of_credits_state = true;
			   AkSoundEngine.SetState("CREDITS","END");
            }
            if (fade_credits_state == false && current_time > _time - 15.0f) {
                Debug.Log("Credits state fade");
                fade_credits_state = true;
				AkSoundEngine.SetState("CREDITS","FADE");
				AkSoundEngine.PostEvent ("EFadeCredits",this.gameObject);
            }
            
            perc = current_time / _time;

            aux_vector.y = Mathf.Lerp(0, panel_height, (float)perc);
            rollup_block_panel.anchoredPosition = aux_vector;
            if (rollup_block_panel.anchoredPosition.y >= final_rect_transform.anchoredPosition.y)
            {
                //Finish black credits
                BlackCreditsFinished();
                break;
            }
            yield return null;
        }
    }
    IEnumerator RollupCoroutineFake(float _speed)
    {
        Vector2 aux_y = new Vector2(0.0f, rollup_block_panel.localPosition.y);
        float elapsedTime = 0.0f;
        while (true)
        {
            elapsedTime += Time.deltaTime;
            if (elapsedTime >= 5.0f)
            {
                float speed = rollup_block_panel.anchoredPosition.y / elapsedTime;
                Debug.Log("Velocidad: " + speed);
                Debug.Log("Tiempo total: " + (15000.0f / speed));
                Debug.Break();
            }
            aux_y.y =  Mathf.MoveTowards(_speed, final_rect_transform.anchoredPosition.y, Time.deltaTime);
            rollup_block_panel.anchoredPosition += aux_y;
            if (rollup_block_panel.anchoredPosition.y >= final_rect_transform.anchoredPosition.y)
            {
                //Finish black credits
                BlackCreditsFinished();
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Clears the final-island flag and requests build index 0; the finishing sound event is posted
    /// after the load request.
    /// </summary>
    void BlackCreditsFinished() {
        Singleton.Instance.IsInFinalIsland = false;
        SceneManager.LoadScene(0);
		AkSoundEngine.PostEvent ("ECreditsFinished",this.gameObject);
    }
}
