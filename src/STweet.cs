/*
 * Links the player's Twitter account and posts polaroid images through Twitter.API coroutines,
 * saving tokens with BinaryFormatter under Application.persistentDataPath. Login requests a
 * request token, and its callback saves it and opens the authorization page. SetPIN stores the
 * user's PIN, and ConfirmPIN trades token and PIN for an access token, which is saved before
 * OnPINCorrectEvent fires and the profile image URL is fetched. GetUserName,
 * CheckAuthorizationStatus, TestTweet and the follow methods reload both tokens from disk first.
 * Follow results update FollowingStudio and the UI follow button.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class STweet : MonoBehaviour{

	#region StateVariables

	private enum TWEETSTATE{
		NOTAUTHARIZED = 0,
		AUTHARIZED,
		READYTOPOST
	}

	#endregion


	#region NotifierVariables


	public UnityEvent OnNotAuthorizedEvent = new UnityEvent ();
	public UnityEvent OnAuthorizedEvent = new UnityEvent ();
	public UnityEvent OnPINIncorrectEvent = new UnityEvent ();
	public UnityEvent OnPINCorrectEvent = new UnityEvent ();
	public UnityEvent OnProfileImgDownloadedEvent = new UnityEvent ();

	#endregion


	#region DataVariables

	public string CONSUMER_KEY;
	public string CONSUMER_SECRET;
	public string PIN;
	public string tweet_text;
	/// <summary>
	/// Read by SetTextToTweet, which posts this sprite's texture, so it must be set before that
	/// call.
	/// </summary>
	public Sprite PolaroidToTweet{ get; set;}
	public string ProfileImgUrl{ get; set;}
	public bool FollowingStudio{ get; set;}
	/// <summary>
	/// The request token comes from Login and is used by ConfirmPIN. The access token comes from
	/// ConfirmPIN and is passed to every post, follow and profile call.
	/// </summary>
	private Twitter.RequestTokenResponse m_RequestTokenResponse;
	private Twitter.AccessTokenResponse m_AccessTokenResponse;
	private string img_path;
	private byte[] img_bytes;
	private Texture2D img;
	private TWEETSTATE current_tweet_state;

	#endregion

	#region ModuleVariables

    /// <summary>
    /// Browser in which OnRequestTokenCallback opens the authorization page.
    /// </summary>
    [SerializeField]
    private SimpleWebBrowser.WebBrowser2D my_2d_browser;

	/// <summary>
	/// Copied into the hashtag input field by SInputFieldHastagController on its first selection.
	/// </summary>
	public string twitter_hashtag = string.Empty;

	#endregion


	#region MonoBehaviourMethods

	private void Awake(){
		Singleton.Instance.TweetManager = this;
	}


	private void Start(){
		// Restores tokens saved in an earlier session; each one is null when its file does not
		// exist.
		m_RequestTokenResponse = LoadRequestData ();
		m_AccessTokenResponse = LoadAccessData ();
	}


	private void Update(){}

	#endregion


	#region PrivateMethods

	private void CaptureScreenshot(){
		img = Resources.Load ("Soloroid") as Texture2D;
		if (img != null) {
			img_bytes = img.EncodeToJPG();
		}
	}


	/// <summary>
	/// Starts Twitter authorization.
	/// </summary>
	public void Login(){
		// This only starts the flow. The result arrives in OnRequestTokenCallback, which stores
		// the token that ConfirmPIN needs.
		StartCoroutine( Twitter.API.GetRequestToken (CONSUMER_KEY, CONSUMER_SECRET, new Twitter.RequestTokenCallback(this.OnRequestTokenCallback) ) );
	}


	/// <summary>
	/// Confirms the pin.
	/// </summary>
	public void ConfirmPIN(){
		// Precondition: m_RequestTokenResponse must have been set by Login's callback or loaded
		// from disk, since its Token is read directly. PIN must have been set with SetPIN.
		StartCoroutine( Twitter.API.GetAccessToken(CONSUMER_KEY, CONSUMER_SECRET, m_RequestTokenResponse.Token, PIN, new Twitter.AccessTokenCallback( OnAccessTokenCallback ) ) );
	}


	/// <summary>
	/// Gets the profile image.
	/// </summary>
	public void GetProfileImg(){
		// Called from OnAccessTokenCallback after a correct PIN; the URL comes back through
		// OnProfileImgCallback.
		StartCoroutine( Twitter.API.GetUserProfileImg(CONSUMER_KEY, CONSUMER_SECRET, m_AccessTokenResponse, OnProfileImgCallback) );
	}


	/// <summary>
	/// Posts the tweet.
	/// </summary>
	private void PostTweet(){
		// Without an access token this starts authorization and posts nothing, so the post has to
		// be requested again after login.
		if( m_AccessTokenResponse == null ){
			Login();
		}else{
			StartCoroutine( Twitter.API.PostTweet(tweet_text, CONSUMER_KEY, CONSUMER_SECRET, m_AccessTokenResponse, this.OnPostTweet) );
		}		
	}


	/// <summary>
	/// Follows the studio.
	/// </summary>
	public void FollowStudio(){
		m_RequestTokenResponse = LoadRequestData ();
		m_AccessTokenResponse = LoadAccessData ();
		// Tokens are reloaded so the request uses the account saved on disk at this moment; the
		// same holds for UnFollowStudio and CheckIfFollowingStudio.
		StartCoroutine (Twitter.API.FollowUser ("ExampleStudio_", CONSUMER_KEY, CONSUMER_SECRET, m_AccessTokenResponse, OnFollowStudio));
	}


	/// <summary>
	/// Unfollows the studio.
	/// </summary>
	public void UnFollowStudio(){
		m_RequestTokenResponse = LoadRequestData ();
		m_AccessTokenResponse = LoadAccessData ();
		StartCoroutine (Twitter.API.UnfollowUser ("ExampleStudio_", CONSUMER_KEY, CONSUMER_SECRET, m_AccessTokenResponse, OnUnfollowStudio));
	}


	/// <summary>
	/// Checks if is following studio.
	/// </summary>
	public void CheckIfFollowingStudio(){
		m_RequestTokenResponse = LoadRequestData ();
		m_AccessTokenResponse = LoadAccessData ();
		StartCoroutine (Twitter.API.CheckFollowUser ("ExampleStudio_", CONSUMER_KEY, CONSUMER_SECRET, m_AccessTokenResponse, OnCheckFollowingStudio));
	}

	#endregion


	#region PublicMethods

	//SINGLEPLAYER TWITTER METHODS

	/// <summary>
	/// Sets the user's pin to confirm into the authorization page.
	/// </summary>
	/// <param name="_pin">Pin.</param>
	public void SetPIN(Text _pin){
		// Takes the PIN from the UI Text the user typed into, for ConfirmPIN to send.
		PIN = _pin.text;
	}


	/// <summary>
	/// Sets the text to tweet an image.
	/// </summary>
	/// <param name="_text">Text.</param>
	public void SetTextToTweet(ref InputField _text){
		tweet_text = string.Empty;
		tweet_text = _text.text;
		// The JPG is encoded now, but the upload runs as a coroutine. The field is then reset to a
		// single space without waiting for the result.
		TweetWithImage(PolaroidToTweet.texture, tweet_text);
		_text.text = " ";
	}


	/// <summary>
	/// Gets the user's name in Twitter app.
	/// </summary>
	/// <returns>The user's screen name with a leading "@", or string.Empty if not authorized.</returns>
	public string GetUserName(){
		m_RequestTokenResponse = LoadRequestData ();
		m_AccessTokenResponse = LoadAccessData ();

		// Example: a saved ScreenName of abc gives "@abc". If either saved file is missing, the
		// result is string.Empty.
		if (m_AccessTokenResponse != null && m_RequestTokenResponse != null) {
			return "@"+m_AccessTokenResponse.ScreenName;
		}
		return string.Empty;
	}


	/// <summary>
	/// Checks the authorization of an user to know if he has already sign in.
	/// </summary>
	public bool CheckAuthorizationStatus(){
		m_RequestTokenResponse = LoadRequestData ();
		m_AccessTokenResponse = LoadAccessData ();

		if (m_AccessTokenResponse != null && m_RequestTokenResponse != null) {
			return true;
		}

		
		// The request file is checked first, so a missing request file is the one reported even
		// when the access file is missing too.
		if (m_RequestTokenResponse == null){
			Debug.LogError("No consumer key or consumer secret added.");
		}
		else if( m_AccessTokenResponse == null){
			Debug.LogError("Not authorized.");
		}

		return false;
	}


	/// <summary>
	/// Tests the basic post tweet of the plug in.
	/// </summary>
	public void TestTweet(){
		m_RequestTokenResponse = LoadRequestData ();
		m_AccessTokenResponse = LoadAccessData ();

		// Posts tweet_text with no image, and only when both saved files load.
		if (m_AccessTokenResponse != null && m_RequestTokenResponse != null) {
			PostTweet();
		}
	}


	/// <summary>
	/// Tweets the with image.
	/// </summary>
	/// <param name="_img">Image.</param>
	/// <param name="_text">Text.</param>
	public void TweetWithImage(Texture2D _img, string _text = " "){
        // Encodes the texture to JPG bytes before the post; PostTweetWithIMG again falls back to
        // Login when there is no access token.
        byte[] img_bytes = _img.EncodeToJPG();
        PostTweetWithIMG(img_bytes, _text);
	}


	/// <summary>
	/// Posts the tweet with image.
	/// </summary>
	/// <param name="_img">Image.</param>
	/// <param name="_text">Text.</param>
	private void PostTweetWithIMG(byte[] _img, string _text){
		if( m_AccessTokenResponse == null ){
			Login();
		}else{
			StartCoroutine( Twitter.API.PostTweetWithIMG(_text, _img, CONSUMER_KEY, CONSUMER_SECRET, m_AccessTokenResponse, this.OnPostTweet) );
		}		
	}


	/// <summary>
	/// Tweets the button event. Setting the extra actions to perform. (Destroying panels, etc...)
	/// </summary>
	/// <param name="_action">Action.</param>
	/// <param name="_filled">Filled.</param>
	public void TweetButton(UnityAction _action, SoloFilledButton _filled){
		// A null action leaves the button untouched. Otherwise the prompt follows the current
		// input type: BUTTON_X on gamepad and BUTTON_TWEET for any other type.
		if (_action != null) {
			if (Singleton.Instance.InputManager.GetActualType()==InputManager.INPUT_TYPE.GAMEPAD){
				_filled.StartLogic(_action, null, BUTTONS.BUTTON_X);
			}
			else {
				_filled.StartLogic(_action, null, BUTTONS.BUTTON_TWEET);
			}
		}
	}

	#endregion



	#region TwitterMethods

	private void OnRequestTokenCallback(bool success, Twitter.RequestTokenResponse response)
	{
		if(success)
		{
			string str = "OnRequestTokenCallback - succeeded";
			str += "\n    Token : " + response.Token;
			
			print (str);

			// Saved before the page opens, so the token survives a restart between Login and
			// ConfirmPIN, because Start reloads it.
			m_RequestTokenResponse = response;
			SaveRequestData();

			Twitter.API.OpenAuthorizationPage(response.Token, my_2d_browser);
		}else{
			print ("OnRequestTokenCallback - failed.");
		}
	}
	

	private void OnAccessTokenCallback(bool success, Twitter.AccessTokenResponse response)
	{
		if(success)
		{
			string str = "OnAccessTokenCallback - succeeded";
			str += "\n    UserId : " + response.UserId;
			str += "\n    ScreenName : " + response.ScreenName;
			
			print (str);



			// Order matters: the token is stored and written to disk before OnPINCorrectEvent, so
			// listeners calling GetUserName already find it, and GetProfileImg then uses the new
			// token.
			m_AccessTokenResponse = response;
			SaveAccessData ();

			OnPINCorrectEvent.Invoke();

			GetProfileImg();
		}else{
			print ("OnAccessTokenCallback - failed.");
			// A rejected PIN leaves m_RequestTokenResponse unchanged, so ConfirmPIN can be called
			// again with a new PIN.
			OnPINIncorrectEvent.Invoke();
		}
	}


	private void OnProfileImgCallback (string _ulr){
		// Double quotes are replaced by spaces, not removed: a reply of "abc" in quotes becomes "
		// abc " and keeps the same length.
		ProfileImgUrl = _ulr.Replace('"', ' ');

		Debug.Log (ProfileImgUrl);

		OnProfileImgDownloadedEvent.Invoke();
	}
	

	private void OnPostTweet(bool success)
	{
		print ("OnPostTweet - " + (success ? "succedded." : "failed."));
	}

	
	private void OnCheckFollowingStudio(bool _success, string _bool_string){
		// bool.Parse accepts true or false in any letter case with surrounding whitespace. It
		// throws FormatException on anything else, and then the button is not updated.
		if (bool.Parse (_bool_string) == true) {
			FollowingStudio = true;
		} else {
			FollowingStudio = false;
		}
		Singleton.Instance.UITwitterManager.SetFollowButton (FollowingStudio);


		Debug.Log (m_AccessTokenResponse.ScreenName + " following ExampleStudio_ : " + _bool_string);
	}


	private void OnFollowStudio (bool _succes){
		if (_succes) {
			FollowingStudio = true;
			Singleton.Instance.UITwitterManager.SetFollowButton (FollowingStudio);
			Debug.Log("User now following studio");
		} else {
			Debug.Log("Could not follow studio.");
		}
	}


	private void OnUnfollowStudio(bool _succes){
		if (_succes) {
			FollowingStudio = false;
			Singleton.Instance.UITwitterManager.SetFollowButton (FollowingStudio);
			Debug.Log("User unfollowed studio");
		} else {
			Debug.Log("Could unfollow studio.");
		}
	}
	
	
	/// <summary>
	/// Saves the access data in a persistent data path.
	/// </summary>
	private void SaveAccessData (){
		
		BinaryFormatter bf = new BinaryFormatter ();
		// File.Create creates or truncates the file, so each save replaces the previous token.
		FileStream file = File.Create (Application.persistentDataPath + "/tinfoa.solo");
		
		if (m_AccessTokenResponse != null)
			bf.Serialize (file, m_AccessTokenResponse);
		
		file.Close ();
	}
	
	
	/// <summary>
	/// Loads the access data from the persistent data path.
	/// </summary>
	/// <returns>AccessTokenResponse object</returns>
	private Twitter.AccessTokenResponse LoadAccessData (){
		// tinfoa.solo holds the access token and tinfor.solo holds the request token.
		if (File.Exists (Application.persistentDataPath + "/tinfoa.solo")) {
			Twitter.AccessTokenResponse access_response;
			
			BinaryFormatter bf = new BinaryFormatter ();
			// With this binder, Deserialize throws SerializationException unless each type name it
			// resolves equals the expected type's full name.
			bf.Binder = new TwitterDataBinder (typeof(Twitter.AccessTokenResponse));
			FileStream file = File.Open (Application.persistentDataPath + "/tinfoa.solo", FileMode.Open);
			
			access_response = (Twitter.AccessTokenResponse)bf.Deserialize (file);
			
			file.Close ();
			
			Debug.Log ("Access data found. " + access_response.ScreenName);
			
			return access_response;
		}

		Debug.Log ("No access data found.");

		return null;
	}
	
	
	/// <summary>
	/// Saves the request data in a persistent data path.
	/// </summary>
	private void SaveRequestData (){		
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (Application.persistentDataPath + "/tinfor.solo");		
		if (m_RequestTokenResponse != null)
			bf.Serialize (file, m_RequestTokenResponse);		
		file.Close ();
	}
	
	
	/// <summary>
	/// Loads the request data from the persistent data path.
	/// </summary>
	/// <returns>RequestTokenResponse object</returns>
	private Twitter.RequestTokenResponse LoadRequestData (){
		// Returns null when the file does not exist; CheckAuthorizationStatus reports that case as
		// missing consumer credentials.
		if (File.Exists (Application.persistentDataPath + "/tinfor.solo")) {
			Twitter.RequestTokenResponse request_response;
			
			BinaryFormatter bf = new BinaryFormatter ();
			bf.Binder = new TwitterDataBinder (typeof(Twitter.RequestTokenResponse));
			FileStream file = File.Open (Application.persistentDataPath + "/tinfor.solo", FileMode.Open);
			
			request_response = (Twitter.RequestTokenResponse)bf.Deserialize (file);

			Debug.Log ("Request data found. ");
			
			file.Close ();

			return request_response;
		}

		Debug.Log ("No request data found. ");
		return null;
	}


	/// <summary>
	/// Restricts deserialization of the stored Twitter data to the expected type.
	/// </summary>
	private sealed class TwitterDataBinder : SerializationBinder {

		private readonly Type allowed_type;

		public TwitterDataBinder(Type _allowed_type){
			allowed_type = _allowed_type;
		}

		/// <summary>
		/// assemblyName plays no part; only typeName is compared with allowed_type.FullName.
		/// </summary>
		public override Type BindToType(string assemblyName, string typeName){
			if (typeName == allowed_type.FullName){
				return allowed_type;
			}
			throw new SerializationException("Unexpected type in stored Twitter data: " + typeName);
		}
	}

	#endregion



	#region DeletePersistendData

	/// <summary>
	/// Removes both saved files. Afterwards, methods that reload from disk, such as
	/// CheckAuthorizationStatus and GetUserName, find no account until Login and ConfirmPIN
	/// complete again.
	/// </summary>
	public void DeleteTwitterData (){
		if (File.Exists (Application.persistentDataPath + "/tinfor.solo")) {
			File.Delete(Application.persistentDataPath + "/tinfor.solo");
		}
		if (File.Exists (Application.persistentDataPath + "/tinfoa.solo")) {
			File.Delete(Application.persistentDataPath + "/tinfoa.solo");
		}

	}

	#endregion
}
