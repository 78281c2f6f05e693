/*
 * Drives the Twitter UI. It switches among the tweet, PIN, browser and start canvases and wires
 * their buttons to the tweet logic taken from the singleton in Start. StartTweetAuthorizationLogic
 * opens the window and takes the cursor, input focus and camera orbit. It shows the tweet form
 * when already authorized; otherwise it shows the PIN login, and a correct PIN either leads on to
 * the form or closes the window. CloseTwitterWindow resets everything and then runs the caller's
 * finished callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class SUITwitterManager : MonoBehaviour {

	private STweet tweet_logic;

	[SerializeField]
	private GameObject tweet_canvas;
	[SerializeField]
	private Text twitter_name;
	[SerializeField]
	private RawImage twitter_image;

	[SerializeField]
	private GameObject pin_canvas;
	[SerializeField]
	private GameObject browser_canvas;
	[SerializeField]
	private GameObject start_tweet_canvas;

	[SerializeField]
	private Image polaroid_selected;

	[SerializeField]
	private GameObject pin_incorrect_text;
	[SerializeField]
	private Button accept_pin_button;
	[SerializeField]
	private Button tweet_button;

	[SerializeField]
	private InputField pin_input_field;
	private InputField tweet_input_field;
	[SerializeField]
	private Text pin_input_field_text;
	[SerializeField]
	private Text tweet_text;
	[SerializeField]
	private Button follow_button;

	/// <summary>
	/// True from StartTweetAuthorizationLogic until ResetCanvas.
	/// </summary>
	public bool isTwitterOpen { get; set; }

	void Awake()
	{
		Singleton.Instance.UITwitterManager = this;
	}

	void InitializeUI()
	{



		accept_pin_button.onClick.AddListener( tweet_logic.ConfirmPIN );

		// The end-edit string is ignored; the PIN is read from the Text component instead.
		pin_input_field.onEndEdit.AddListener(
			delegate(string a)
			{
				tweet_logic.SetPIN(pin_input_field_text);
			}
		);

		tweet_logic.OnPINIncorrectEvent.AddListener( PinIncorrectText );

		// This listener is added before CloseTwitterWindow, so the text is handed over before the
		// canvas resets. The field is read at click time, so assigning it below is enough.
		tweet_button.onClick.AddListener(
			delegate () { 
				tweet_logic.SetTextToTweet (ref tweet_input_field);
			}
		);

		tweet_button.onClick.AddListener(CloseTwitterWindow);

		// Not serialized: it is the first InputField found under the tweet canvas.
		tweet_input_field = tweet_canvas.GetComponentInChildren<InputField>();



	}


	void Start () {
		tweet_logic = Singleton.Instance.TweetManager;
		// InitializeUI needs tweet_logic, so it must run after the assignment above.
		InitializeUI();
		ResetCanvas();



	}

	public void TweetCanvas(bool _b)
	{
		tweet_canvas.SetActive(_b);
	}

	public void PINCanvas(bool _b)
	{
		pin_canvas.SetActive(_b);
	}

	public void BrowserCanvas(bool _b)
	{
		browser_canvas.SetActive(_b);
	}

	public void StartCanvas(bool _b)
	{
		start_tweet_canvas.SetActive(_b);
	}

	public void PinIncorrectText()
	{
		pin_incorrect_text.SetActive(true);
	}

	/// <summary>
	/// Kept for ResetCanvas, which restores the pause background and cursor only when the window
	/// was not opened from the menu.
	/// </summary>
	bool from_menu;

	UnityAction finished_callback;

	public void StartTweetAuthorizationLogic(bool _from_menu, UnityAction _on_finished_callback = null)
	{
		isTwitterOpen = true;
		Singleton.Instance.CursorManager.CursorActive = true;
		Singleton.Instance.InputManager.EnqueReceiver(gameObject);
		Singleton.Instance.CameraController.BlockOrbit = true;
		from_menu = _from_menu;
		
		bool logged_in = tweet_logic.CheckAuthorizationStatus();

		if (logged_in)
		{
			if(!from_menu)
				Singleton.Instance.PauseMenuManager.PauseMenuUI.BGScreen.GetComponentInChildren<Canvas>(true).gameObject.SetActive(true);

			ShowTweetWindow();
		}
		else
		{
			ShowLoginWindow();
			// Both possible handlers are dropped so only the one chosen below stays. From the
			// menu, a correct PIN just closes the window; otherwise it goes on to the tweet form.
			tweet_logic.OnPINCorrectEvent.RemoveListener(ShowTweetWindow);
			tweet_logic.OnPINCorrectEvent.RemoveListener(CloseTwitterWindow);
			
			if(!from_menu)
			{
				Singleton.Instance.PauseMenuManager.PauseMenuUI.BGScreen.GetComponentInChildren<Canvas>(true).gameObject.SetActive(true);
				// Earlier PIN listeners are removed above, so repeated openings keep a single
				// handler.
				tweet_logic.OnPINCorrectEvent.AddListener(ShowTweetWindow);


			}
			else
				tweet_logic.OnPINCorrectEvent.AddListener(CloseTwitterWindow);
		}

		finished_callback = null;
		// A later opening replaces the callback; null means nothing runs on close.
		finished_callback = _on_finished_callback;
	}

	public void CloseTwitterWindow()
	{
		ResetCanvas();
		if(finished_callback != null)
			finished_callback();
	}

	public void ShowTweetWindow()
	{
		twitter_name.text = string.Empty;
		
		tweet_input_field.text = string.Empty;
		pin_input_field.text = string.Empty;

		TweetCanvas(true);
		PINCanvas(false);
		
		BrowserCanvas(false);
		StartCanvas(false);

		pin_incorrect_text.SetActive(false);
		twitter_name.text = tweet_logic.GetUserName();
		tweet_logic.GetProfileImg();
		polaroid_selected.sprite = tweet_logic.PolaroidToTweet;
		// Removed first so the handler stays subscribed once, however often the window opens; the
		// picture arrives through GetAndSetImg.
		tweet_logic.OnProfileImgDownloadedEvent.RemoveListener(GetAndSetImg);
		tweet_logic.OnProfileImgDownloadedEvent.AddListener(GetAndSetImg);

		tweet_logic.CheckIfFollowingStudio();



	}

	public void ShowLoginWindow()
	{		
		TweetCanvas(false);
		PINCanvas(true);

		tweet_logic.Login();
		
		BrowserCanvas(true);
		StartCanvas(false);
		pin_incorrect_text.SetActive(false);
	}

	public void SetFollowButton(bool _following)
	{
		// Cleared on every call so FollowStudio never stacks. When already following, the button
		// is disabled and has no listener.
		follow_button.onClick.RemoveAllListeners();
		if (_following)
		{
			follow_button.interactable = false;
			follow_button.GetComponentInChildren<Text>().text = Singleton.Instance.TextManager.GetText("ui", "following");
			
		}
		else
		{
			follow_button.interactable = true;
			follow_button.GetComponentInChildren<Text>().text = Singleton.Instance.TextManager.GetText("ui", "follow");
			
			follow_button.onClick.AddListener(Singleton.Instance.TweetManager.FollowStudio);
		}
	}

	public void ResetCanvas()
	{
		isTwitterOpen = false;
		TweetCanvas(false);
		PINCanvas(false);
		BrowserCanvas(false);
		StartCanvas(false);

		if ( !from_menu && Singleton.Instance.PauseMenuManager.PauseMenuUI.BGScreen != null)
		{
			Singleton.Instance.PauseMenuManager.PauseMenuUI.BGScreen.GetComponentInChildren<Canvas>(true).gameObject.SetActive(false);
			Singleton.Instance.CursorManager.CursorActive = false;
		}

		// Pops the input queue only when this object holds focus, so another receiver's entry is
		// left alone.
		if( Singleton.Instance.InputManager.GetGOFocused () == gameObject){
			Singleton.Instance.CameraController.BlockOrbit = false;
			Singleton.Instance.InputManager.DequeReceiver ();
		}
	}

	public void GetAndSetImg()
	{
		this.StartCoroutine(this.StartImgDownload());
	}

	public void SetFollowButton()
	{
	
	}
	
	/// <summary>
	/// Waits for the WWW download of ProfileImgUrl, then shows the texture.
	/// </summary>
	private IEnumerator StartImgDownload()
	{
		string url = tweet_logic.ProfileImgUrl;
		WWW www;
		www = new WWW(url);
		yield return www;
		twitter_image.texture = www.texture;
	}

	/// <summary>
	/// All three cancel inputs close the window the same way.
	/// </summary>
	public void OnInputButtonBUp()
	{
		CloseTwitterWindow();
	}

	public void OnInputCancelKeyboardUp()
	{
		CloseTwitterWindow();
	}

	public void OnInputExitUp()
	{
		CloseTwitterWindow();
	}






}
