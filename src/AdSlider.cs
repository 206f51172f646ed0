/*
 * Shows an ad image as a sprite that slides in from the right edge of the main camera's view and
 * back out again, and opens the ad's URL when tapped. loadAd must run first. It builds the sprite,
 * records the screen-edge point and sprite bounds that both tweens use, and parks the object just
 * off-screen. ShowSlider and hideSlider then tween between that parked spot and the on-screen
 * spot, and isIconHidden stops either call from running twice in a row.
 */
using UnityEngine;
using System;

public class AdSlider : MonoBehaviour {

	public tk2dUIItem btn_icon;
	public GameObject s_icon;
	public GameObject o_particle;
	
	private Bounds spriteBounds;
	private Vector3 slideInPos;
	private AdData adData;
	private Action OnImageClicked;
	/// <summary>
	/// Starts true, so the first hideSlider call does nothing and the first ShowSlider call runs.
	/// </summary>
	private bool isIconHidden = true;

	void Start () {
	
	}

	public void loadAd(Texture2D texture, AdData adData, Action onImageClicked)
	{
		// The callback is assigned, so a second loadAd call replaces the first one's.
		this.OnImageClicked = onImageClicked;
		BoxCollider boxCollider = s_icon.GetComponent<BoxCollider>();
		boxCollider.size = new Vector2(texture.width, texture.height);
		SpriteRenderer sr = s_icon.GetComponent<SpriteRenderer>();
		// With one pixel per unit, a 200 by 100 texture gives a sprite 200 by 100 world units at
		// unit scale, which matches the collider size set above.
		sr.sprite = Sprite.Create(texture, new Rect(0,0,texture.width,texture.height), new Vector2(0.5f,0.5f), 1);
		this.adData = adData;
		slideInPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 0.5f, 0));
		spriteBounds = sr.bounds;
		// The centre sits half a sprite width to the right of the view's right edge, so the sprite
		// starts just out of view and vertically centred.
		transform.position = new Vector3(slideInPos.x + spriteBounds.extents.x , 
		                                 Camera.main.ViewportToWorldPoint(new Vector3(0f,0.5f,0)).y, 
		                                 transform.position.z);

		// Removing the handler before adding it keeps repeated loadAd calls from stacking
		// handlers.
		btn_icon.OnClick -= onIconPressed;
		btn_icon.OnClick += onIconPressed;
	}

	void onIconPressed()
	{
		Application.OpenURL(adData.AdURL);

		//animate slide out and close
		hideSlider(1f);
		if(OnImageClicked != null) OnImageClicked();
	}

	public void hideSlider(float duration)
	{
		if(!isIconHidden)
		{
			isIconHidden = true;
			Vector3 slideOutPos = new Vector3(slideInPos.x + spriteBounds.extents.x,gameObject.transform.position.y,gameObject.transform.position.z);
			GoTweenConfig slideOutConfig = new GoTweenConfig();
			slideOutConfig.addTweenProperty(new PositionTweenProperty(slideOutPos));
			slideOutConfig.setEaseType(GoEaseType.ExpoOut);
			GoTween slideOutTween = new GoTween(transform,duration,slideOutConfig, (tween) => {
				btn_icon.gameObject.SetActive(false);
			});
			Go.addTween(slideOutTween);
		}
	}

	public void ShowSlider(float duration)
	{
		if(isIconHidden)
		{
			isIconHidden = false;
			btn_icon.gameObject.SetActive(true);
			// Half a width left of the edge puts the sprite's right edge on the view's right edge.
			Vector3 slideInTarget = new Vector3(slideInPos.x - spriteBounds.extents.x,transform.position.y,transform.position.z);
			GoTweenConfig slideInConfig = new GoTweenConfig();
			slideInConfig.addTweenProperty(new PositionTweenProperty(slideInTarget));
			slideInConfig.setEaseType(GoEaseType.ExpoOut);
			GoTween slideInTween = new GoTween(transform,duration,slideInConfig, (tween) => {});
			Go.addTween(slideInTween);
		}
	}
}
