/*
 * Screen with no behaviour of its own; start and close pass straight to SUIScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class SAppeareanceMenuScreen : SUIScreen 
{
	public SAppeareanceMenuScreen()
	{

	}
	public  override void Start ()
	{
		base.Start ();
	}
	public override void CloseAndGoToPrevious()
	{
		base.CloseAndGoToPrevious ();
	}
}
