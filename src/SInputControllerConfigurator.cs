/*
 * Walks the player through binding each command, one at a time and in a fixed order, to a joystick
 * axis or joystick button. The bindings are recorded in an SInputCustomConfig and kept as a binary
 * file under Application.persistentDataPath. Awake fixes the prompt order, and Initialize supplies
 * the axis and key lists and loads any saved file. StartConfiguration resets the session and,
 * after a pause, snapshots baseline axis readings. Update then binds one input per command until
 * the list is empty and StopConfiguration saves, or until Escape cancels. PreRemapCommand and the
 * two UpdateAndAssign methods offer the same detection for a single command.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class SInputControllerConfigurator : MonoBehaviour {

    /// <summary>
    /// Set true only at the end of WaitPreConfigure, and set false on stop or cancel; Update does
    /// nothing while it is false.
    /// </summary>
    bool is_configuring;

    /// <summary>
    /// Prompt order: Awake fills it with 24 names, and each session copies it into
    /// list_remaining_input and consumes that copy from the front.
    /// </summary>
    List<string> list_names_comands_to_configure = new List<string>();
    /// <summary>
    /// Baseline reading per axis, at the same index as list_all_axis_inputs; every axis check
    /// compares against it, so both lists must have the same count.
    /// </summary>
    List<float> list_all_axis_values = new List<float>();
    List<string> list_all_axis_inputs;

    List<KeyCode> list_all_keycode;

    List<string> list_remaining_input = new List<string>();

    SInputCustomConfig custom_config = new SInputCustomConfig();

    /// <summary>
    /// Cleared during the 0.5 s pause between prompts so Update ignores input until WaitToNextInput
    /// sets it again.
    /// </summary>
    bool can_receive_input;

    /// <summary>
    /// Inputs bound in the current session; Update skips any axis or button listed here, so none is
    /// bound to two commands in one session.
    /// </summary>
    List<KeyCode> list_keycode_used = new List<KeyCode>();
    List<string> list_axis_used = new List<string>();

    void Awake(){

        list_names_comands_to_configure.Add("Left");
        list_names_comands_to_configure.Add("Right");
        list_names_comands_to_configure.Add("Down");
        list_names_comands_to_configure.Add("Up");

        list_names_comands_to_configure.Add("RightJoystickLeft");
        list_names_comands_to_configure.Add("RightJoystickRight");
        list_names_comands_to_configure.Add("RightJoystickDown");
        list_names_comands_to_configure.Add("RightJoystickUp");

        list_names_comands_to_configure.Add("TriggerRight");
        list_names_comands_to_configure.Add("TriggerLeft");

        list_names_comands_to_configure.Add("LeftPad");
        list_names_comands_to_configure.Add("RightPad");
        list_names_comands_to_configure.Add("DownPad");
        list_names_comands_to_configure.Add("UpPad");

        list_names_comands_to_configure.Add("ButtonA");

        list_names_comands_to_configure.Add("ButtonB");

        list_names_comands_to_configure.Add("ButtonX");

        list_names_comands_to_configure.Add("ButtonY");

        list_names_comands_to_configure.Add("RightButton");
        list_names_comands_to_configure.Add("LeftButton");

        list_names_comands_to_configure.Add("Start");
        list_names_comands_to_configure.Add("Select");

        list_names_comands_to_configure.Add("ButtonL3");
        list_names_comands_to_configure.Add("ButtonR3");

    }

    /// <summary>
    /// Must run before StartConfiguration or the remap helpers, which index the lists set here.
    /// When a saved file exists it is loaded and copied into _custom_config; otherwise
    /// _custom_config is left untouched.
    /// </summary>
    public void Initialize( List<string> _list_axis_input, List<KeyCode> _list_all_keycodes , SInputCustomConfig _custom_config){
        
        list_all_axis_inputs = _list_axis_input;
        list_all_keycode = _list_all_keycodes;

        FilterKeycodeToOnlyJoystick();

        if( IsValidCustom() ){
            
            LoadConfiguration();
            
            _custom_config.CopyAllCommandsFromOther(custom_config);
            _custom_config.SetInputManagerInAllComands();
        }
        
    }

    /// <summary>
    /// Keeps only KeyCodes whose numeric value lies in JoystickButton0..JoystickButton19 inclusive.
    /// Keyboard and mouse keys and per-joystick codes such as Joystick1Button0 fall outside that
    /// range and are dropped.
    /// </summary>
    void FilterKeycodeToOnlyJoystick(){

        List<KeyCode> _list = new List<KeyCode>();

        for(int i = 0; i < list_all_keycode.Count; i++){

            if ( (int) list_all_keycode[i] >= ( (int)KeyCode.JoystickButton0 ) 
                && (int) list_all_keycode[i] <= ( (int) KeyCode.JoystickButton19 ) ){

                _list.Add( list_all_keycode[i] );
            }
        }

        list_all_keycode = _list;
    }

    public void CopyConfigurationToInputManager( SInputCustomConfig _custom_config ){
        _custom_config.CopyAllCommandsFromOther( custom_config );
        _custom_config.SetInputManagerInAllComands();
    }

    /// <summary>
    /// Leaves is_configuring false; WaitPreConfigure enables input after 1.5 s, so the baseline is
    /// read while the user is told not to press anything.
    /// </summary>
    public void StartConfiguration(){

        list_keycode_used.Clear();
        list_axis_used.Clear();

        can_receive_input = true;
        
        list_remaining_input.Clear();
        custom_config.ClearAllInputs();

        list_remaining_input.AddRange( list_names_comands_to_configure );

        Singleton.Instance.InputManager.EnqueReceiver( gameObject );

        if( !Singleton.Instance.IsInMainMenu ){
            Singleton.Instance.PauseMenuManager.showing_remap_controller = true;
        }

        Singleton.Instance.UIControllerConfigurator.Show();
        Singleton.Instance.UIControllerConfigurator.ResetOverlay();

        Singleton.Instance.UIControllerConfigurator.SetTextInput( "Please don't press any key" );

        StartCoroutine(WaitPreConfigure());

    }

    /// <summary>
    /// Reached from Update once every command is bound. AddNoSenderInputs runs before the config is
    /// pushed to the input manager, and the file is written before the input manager refreshes from
    /// the custom configuration.
    /// </summary>
    public void StopConfiguration(){

        custom_config.AddNoSenderInputs();
        
        custom_config.SetInputManagerInAllComands();

        is_configuring = false;

        Singleton.Instance.InputManager.DequeReceiver();

        Singleton.Instance.UIControllerConfigurator.Hide();
        Singleton.Instance.InputManager.CanSendInputs = true;
        Singleton.Instance.InputManager.BlockFrameInput();

        if( !Singleton.Instance.IsInMainMenu ){
            Singleton.Instance.PauseMenuManager.showing_remap_controller = false;
        }
        
        SaveConfiguration();

        Singleton.Instance.InputManager.RefreshCustomControllerConfiguration();
        Singleton.Instance.InputManager.UpdateGamepadConfiguration();
    }

    /// <summary>
    /// Triggered by releasing Escape. Nothing is saved and ResetConfiguration deletes any saved
    /// file, so this session's bindings remain only in memory in custom_config.
    /// </summary>
    void CancelConfiguration(){
        
        is_configuring = false;

        Singleton.Instance.InputManager.BlockFrameInput();
        Singleton.Instance.InputManager.DequeReceiver();

        Singleton.Instance.UIControllerConfigurator.Hide();
        Singleton.Instance.InputManager.CanSendInputs = true;
        
        if( !Singleton.Instance.IsInMainMenu ){
            Singleton.Instance.PauseMenuManager.showing_remap_controller = false;
        }

        ResetConfiguration();
        
    }

    /// <summary>
    /// Deletes only the file, not its directory, then has the input manager update its gamepad
    /// configuration.
    /// </summary>
    public void ResetConfiguration(){

        if( File.Exists( Application.persistentDataPath  + "/CustomInput/custom_input.bytes" ) )
        {	
            File.Delete( Application.persistentDataPath  +"/CustomInput/custom_input.bytes" );
        }

        Singleton.Instance.InputManager.UpdateGamepadConfiguration();       
    }

    /// <summary>
    /// Replaces the whole CustomInput directory, including anything else in it, then writes
    /// custom_config with BinaryFormatter.
    /// </summary>
    public void SaveConfiguration(){

        BinaryFormatter bf = new BinaryFormatter();

        // eliminar directorio
        if( Directory.Exists( Application.persistentDataPath  + "/CustomInput" ) )
        {
            Directory.Delete( Application.persistentDataPath  + "/CustomInput" ,true );
        }

        Directory.CreateDirectory( Application.persistentDataPath  + "/CustomInput" );

        if( File.Exists( Application.persistentDataPath  + "/CustomInput/custom_input.bytes" ) ){
            File.Delete( Application.persistentDataPath  + "/CustomInput/custom_input.bytes" );
        }

        FileStream file = File.Create(Application.persistentDataPath  + "/CustomInput/custom_input.bytes");

        bf.Serialize(file, custom_config );
        file.Close();
    }

    /// <summary>
    /// Does nothing when no file exists; a null deserialization result keeps the current
    /// custom_config.
    /// </summary>
    public void LoadConfiguration(){
        
        if( File.Exists( Application.persistentDataPath  + "/CustomInput/custom_input.bytes" ) ){
			
			BinaryFormatter bf = new BinaryFormatter();

			FileStream file = File.Open( Application.persistentDataPath  + "/CustomInput/custom_input.bytes" , FileMode.Open);

			SInputCustomConfig temp_config = ( SInputCustomConfig) bf.Deserialize(file);
			file.Close();

            if( temp_config != null ){

                custom_config = temp_config;
            }

		}
    }

    /// <summary>
    /// Checks only that the file exists, not that it deserializes.
    /// </summary>
    public bool IsValidCustom(){

        if( File.Exists( Application.persistentDataPath  + "/CustomInput/custom_input.bytes" ) ){
			return true;
		}

        return false;
    }

    /// <summary>
    /// Call before polling UpdateAndAssignValidAxisToCommand, which compares against these
    /// baselines by index.
    /// </summary>
    public void PreRemapCommand(){

        list_all_axis_values.Clear();

        for(int i = 0; i < list_all_axis_inputs.Count; i++){
            list_all_axis_values.Add(0 );
        }

        for(int i = 0; i < list_all_axis_inputs.Count; i++){
            list_all_axis_values[i] = Input.GetAxis( list_all_axis_inputs[ i ] ); 
        }

    }

    /// <summary>
    /// Binds the first axis that rose above its baseline by more than 0.25. For example, baseline
    /// -1 with reading -0.6 passes (difference 0.4), but baseline 0 with reading 0.2 does not. No
    /// used-input list is checked here.
    /// </summary>
    public bool UpdateAndAssignValidAxisToCommand( string _command_to_set ){

        for(int i = 0; i < list_all_axis_inputs.Count; i++){
            
            if( Input.GetAxis( list_all_axis_inputs[ i ] ) > list_all_axis_values[ i ] 
                && Mathf.Abs( Input.GetAxis( list_all_axis_inputs[ i ] ) - list_all_axis_values[ i ] ) > 0.25f ){
                
                Debug.Log(" Set input JUST PRESSED " + list_all_axis_inputs[ i ] + " to command " + _command_to_set );
                
                // The last six axes in the list take the two-argument overload and all earlier
                // ones pass true; with 20 axes, indices 0–13 pass true and 14–19 do not.
                if( i < list_all_axis_inputs.Count - 6 ){  // botones de pad y triggers
                    custom_config.AddInputToDefault( _command_to_set , list_all_axis_inputs[ i ] , true );
                }else{
                    custom_config.AddInputToDefault( _command_to_set , list_all_axis_inputs[ i ] );
                }

                return true;
                
            }

        }

        return false;
    }

    /// <summary>
    /// Binds the first joystick button pressed this frame, in filtered-list order; returns false
    /// when none was.
    /// </summary>
    public bool UpdateAndAssignKeycodeToCommand( string _command_to_set ){
        
        for ( int i = 0; i < list_all_keycode.Count; i++ ) 
        {
            if( Input.GetKeyDown( list_all_keycode[ i ] )){
                Debug.Log("Keycode assign to " + _command_to_set + " is " + list_all_keycode[ i ] );
                custom_config.AddInputToDefault( _command_to_set,list_all_keycode[ i ] );

                return true;
            }           
        }

        return false;
    }

    /// <summary>
    /// Per frame: Escape cancels, an empty remaining list stops and saves, and otherwise at most
    /// one new input is bound to the front command.
    /// </summary>
    public void Update () {

        if( !is_configuring || !can_receive_input){
            return;
        }

        if( Input.GetKeyUp(KeyCode.Escape) ){
            CancelConfiguration();
            return;
        }

        bool has_been_added_input = false;
        
        if( list_remaining_input.Count > 0 ){

            // Axes are checked before buttons using the same rise-above-baseline test; an axis
            // already used is skipped and the scan continues with the next axis.
            for(int i = 0; i < list_all_axis_inputs.Count; i++){
                if( Input.GetAxis( list_all_axis_inputs[ i ] ) > list_all_axis_values[ i ] 
                    && Mathf.Abs( Input.GetAxis( list_all_axis_inputs[ i ] ) - list_all_axis_values[ i ] ) > 0.25f ){

                    bool contains_axis = false;

                    for( int z = 0; z < list_axis_used.Count; z++ ){
                        if( list_axis_used[ z ] == list_all_axis_inputs[ i ] ) {
                            contains_axis = true;
                        }
                    }

                    if( !contains_axis ){
                        has_been_added_input = true;

                        list_axis_used.Add( list_all_axis_inputs[ i ] );

                        Debug.Log(" Set input " + list_remaining_input[ 0 ] + "JUST PRESSED " + list_all_axis_inputs[ i ] );
                        
                        if( i < list_all_axis_inputs.Count - 6 ){ // botones de pad y triggers
                            custom_config.AddInputToDefault( list_remaining_input[ 0 ] , list_all_axis_inputs[ i ] , true );
                        }else{
                            custom_config.AddInputToDefault( list_remaining_input[ 0 ] , list_all_axis_inputs[ i ] );
                        }

                        break;
                    }
                    
                }
            }

            // Buttons are polled only when no axis was bound this frame, so a frame binds at most
            // one input.
            if( !has_been_added_input ){
                
                for ( int i = 0; i < list_all_keycode.Count; i++ ) 
                {
                    if( Input.GetKeyDown( list_all_keycode[ i ] )){

                        bool contains_keycode = false;

                        for( int z = 0; z < list_keycode_used.Count; z++ ){
                            if( list_keycode_used[ z ] == list_all_keycode[ i ] ) {
                                contains_keycode = true;
                            }
                        }

                        if( !contains_keycode ){
                            custom_config.AddInputToDefault( list_remaining_input[ 0 ],list_all_keycode[ i ] );
                            list_keycode_used.Add( list_all_keycode[ i ] );
                            has_been_added_input = true;   
                            break;
                        }           
                    }
                }                
            }

        }else{
            // Reached on the frame after the last binding: that removal starts no WaitToNextInput,
            // so can_receive_input is still true.
            StopConfiguration();
            return;
        }

        if( has_been_added_input ){
        
            list_remaining_input.RemoveAt(0);

            if( list_remaining_input.Count > 0 ){

                Singleton.Instance.UIControllerConfigurator.ShowAsValid();
                Singleton.Instance.UIControllerConfigurator.SetTextInput( "" );

                can_receive_input = false;

                StartCoroutine( WaitToNextInput() );
            }

        }
    
    }

    IEnumerator WaitToNextInput(){

        // WaitForSecondsRealtime ignores Time.timeScale, so the pause also ends while the game is
        // paused.
        yield return new WaitForSecondsRealtime( 0.5f );

        Singleton.Instance.UIControllerConfigurator.ShowNextOverlay();

        Singleton.Instance.UIControllerConfigurator.SetTextInput( "Press - " + list_remaining_input[ 0 ] );

        can_receive_input = true;

    }

    IEnumerator WaitPreConfigure(){

        yield return new WaitForSecondsRealtime( 1.5f );

        // A baseline lets axes that rest at a nonzero value, such as -1, be detected by change
        // instead of by absolute value.
        list_all_axis_values.Clear();

        for(int i = 0; i < list_all_axis_inputs.Count; i++){
            list_all_axis_values.Add(0 );
        }

        for(int i = 0; i < list_all_axis_inputs.Count; i++){
            list_all_axis_values[ i ] = Input.GetAxis( list_all_axis_inputs[ i ] ); 
        }

        // Reads list_remaining_input[0], which StartConfiguration has filled with the 24 names.
        Singleton.Instance.UIControllerConfigurator.SetTextInput( "Press - " + list_remaining_input[ 0 ] );

        can_receive_input = true;
        is_configuring = true;
    }

}
