/*
 * A contact form with name, email and message fields. On submit it checks the fields in order,
 * marks the first bad one red and shows its instruction; if all pass, it posts them with app and
 * device identifiers to a server script. A flag blocks repeat sends until a request fails, and a
 * successful send closes the screen. Each frame, Update clears the error mark on whichever field
 * has focus and lifts the graphics layer as the focused message grows. It also refreshes the
 * character counter. setSupportFormData must be called before sending, or the device id field
 * carries whatever device_id holds.
 */
using UnityEngine;
using System.Text.RegularExpressions;

namespace MelriRia
{
/// <summary>
/// The Screen component is fetched in Start and used for closing and the slide-in event.
/// </summary>
[RequireComponent (typeof (Screen))]
public class ContactUsScreen : MonoBehaviour
{
	public tk2dUIItem supportButton;
	public tk2dUIItem closeButton;
	public tk2dTextMesh characterCounter;
	
	public tk2dUITextInput textinputName;
	public tk2dUITextInput textinputEmail;
	public tk2dUITextInput textinputContent;

    public GameObject nameInstructions;
    public GameObject emailInsturctions;
    public GameObject messageInstructions;

    public GameObject graphicsLayer;

	private Screen screen;
	public delegate void onSupportDelegate(string Name, string Email, string Message );

	private Vector3 graphicsLayerOriginalLocation;
	/// <summary>
	/// Stays false until the slide-in finishes. Until then Update leaves the layer alone, because
	/// no original location has been captured.
	/// </summary>
	private bool setGraphicsLayerLocation = false;

    public string resourceTag;
	
	/// <summary>
	/// Cleared when a send starts and set again only by the failure callback, so a successful send
	/// leaves the form locked.
	/// </summary>
	private bool canSendSupportForm = true;
	
	private string device_id;
	
	void Start()
	{
		screen = GetComponent<Screen>();
		supportButton.OnClick += onSupport;
		closeButton.OnClick += onClose;
		
		// The layer's resting position is recorded once sliding ends.
		screen.onFinishSlideIn += onFinishSlideInSetLocation;
	}
	
	public void setSupportFormData( string device_id )
	{
		this.device_id = device_id;
	}
	
	void onFinishSlideInSetLocation()
	{
		this.setGraphicsLayerLocation = true;
		this.graphicsLayerOriginalLocation = graphicsLayer.transform.position;
	}
	
	void onSupport()
	{
		// Ignores presses while a send is in flight, and after a successful one.
		if ( canSendSupportForm == false ) { Debug.Log( "User tried to send more than once, ignoring. " ); return; }
		
		// Only the first failing field is flagged per press: an empty name together with a bad
		// email marks just the name.
		if ( string.Empty.Equals( textinputName.Text ) )
		{
			textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
			nameInstructions.SetActive( true );
		}
		else if ( string.Empty.Equals( textinputEmail.Text ) || ( Regex.Match( textinputEmail.Text, @"^[A-Z0-9._%+-]+@[A-Z0-9.-]+\.[A-Z]{2,4}$", RegexOptions.IgnoreCase) ).Success == false )
		{
			textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
			emailInsturctions.SetActive( true );
			// The rejected address is wiped, so the user retypes it.
			textinputEmail.Text = string.Empty;
		}
		else if ( string.Empty.Equals( textinputContent.Text ) )
		{
			textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.red;
			messageInstructions.SetActive( true );
		}
		else
		{
			// Locks before the request goes out, so a second press during the round trip is
			// ignored.
			canSendSupportForm = false;
			this.onSupport( textinputName.Text, textinputEmail.Text, textinputContent.Text );
		}
	}
	
	private void onSupport( string Name, string Email, string Message )
	{
		ServerRequest request = ServerRequest.createRequest();
		request.addField( "name", Name );
		request.addField( "email", Email );
		request.addField( "message", Message );
		request.addField( "appid", GameConfig.data.APP_ID );
		request.addField( "appversion", GameConfig.data.APP_VERSION );
		// device_id is whatever setSupportFormData stored.
		request.addField( "deviceid", this.device_id );

		// First delegate runs on success, second on failure.
		request.sendRequest( "send_form_email.php", 
		delegate( WWW www ) {
			Debug.Log( "Successfully sent support form. " );

			screen.Close();
		},
		delegate( WWW www ) {
			// Unlocks the form so the user can retry after the alert.
			this.canSendSupportForm = true;
			Debug.Log( "Failed to send support form: " + www.error );
			DialogManager.sharedManager().displayAlert(
				"Error Sending Support Form",
				"Oops!\nPlease check your internet\nconnection.",
				"Okay",  this.resourceTag
			);
		});
	}
	
	void onClose()
	{
		screen.Close();
	}
	
	void Update()
	{
		if ( textinputContent.IsFocus )
		{
			// Lifts the layer 45 units for each full 30 characters, using integer division: 29
			// characters gives 0 and 65 gives 90.
			if( setGraphicsLayerLocation  )
				graphicsLayer.transform.position = ( this.graphicsLayerOriginalLocation + new Vector3( 0, ( textinputContent.Text.Length / 30 ) * 45, 0 ) );
		}
		else
		{
            // When the message loses focus, the layer returns to its recorded position.
            if (setGraphicsLayerLocation)
            {
                graphicsLayer.transform.position = this.graphicsLayerOriginalLocation;
            }
		}

		// Focusing a field undoes its red mark and hides its instruction, which onSupport set on
		// failure.
		if ( textinputName.IsFocus )
		{
			textinputName.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
			nameInstructions.SetActive( false );
		}
		
		if ( textinputEmail.IsFocus )
		{
			textinputEmail.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
			emailInsturctions.SetActive( false );
		}
		
		if ( textinputContent.IsFocus )
		{
			textinputContent.unSelectedStateGO.GetComponent<SpriteRenderer>().color = Color.white;
			messageInstructions.SetActive( false );
		}
		
		// Shows text like "120/500\nCharacters" every frame, from the content length and the
		// field's limit.
		characterCounter.text = textinputContent.Text.Length.ToString() + "/" + textinputContent.maxCharacterLength.ToString() + "\nCharacters";			
	}
}
}
