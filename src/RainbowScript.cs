/*
 * Spawns one sliding coin at a time at _coinsSourcePosition while coin generation is enabled,
 * using the prefab held by the controller. When a coin hits the ground, its placeholder parent is
 * destroyed and a replacement is spawned. Collected coins are hidden and reported through
 * CoinCollected. A tap on the rainbow or on its coin raises RainbowSelected with this rainbow's
 * index.
 */
using UnityEngine;
using System;

public class RainbowScript : MonoBehaviour {
	// Public members
	public int _rainbowIndex;
	public Vector3 _coinsSourcePosition;
	
	public EventHandler CoinCollected;
	public EventHandler RainbowSelected;
	public EventHandler CoinGenerated;
	
	// Private members
	private LuckyRainbowsController _controller;
	private GameObject _coin;
	private CoinScript _coinScript;
	private bool _createCoins = false;


	// Use this for initialization
	void Start () {
		_controller = LuckyRainbowsController.Instance();
		
		// With a zero delay the call runs shortly after Start; since _createCoins starts false, it
		// returns without spawning until SetCoinsGeneration(true) is called.
		Invoke("InstantiateCoin", 0);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (Input.GetMouseButtonDown(0))
		{
			Vector2 touchPos  = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			// A zero-direction raycast only finds a collider lying under the tapped world point.
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint( touchPos ), Vector2.zero);
			if (hit)
			{
				if (hit.collider.gameObject == this.gameObject)
				{
					NotifyRainbowSelectedEvent();
				}
			}
		}
	}
	
	private void NotifyRainbowSelectedEvent()
	{
		if (this.RainbowSelected != null)
		{
			RainbowSelectedEventArgs eventArgs = new RainbowSelectedEventArgs();
			eventArgs.RainbowIndex = _rainbowIndex;
			this.RainbowSelected(this.gameObject, eventArgs);
		}
	}
	
	private void InstantiateCoin()
	{
		if (!_createCoins)
		{
			return;
		}
		
		// Rainbow indexes 0 to 3 give the tags "Coin1" to "Coin4"; Unity throws if a tag is not
		// defined in the project.
		string tag = "Coin" + (_rainbowIndex + 1);
		
		_coin = GameObject.Instantiate( _controller._slidingCoinPrefab ) as GameObject;
		_coin.transform.parent = this.transform.parent.transform;
		_coin.transform.localPosition = _coinsSourcePosition;
		_coin.tag = tag;
		
		_coinScript = _coin.GetComponentInChildren<CoinScript>();
		_coin.transform.FindChild("coinSprite").gameObject.tag = tag;
		
		// subscribe to CoinCollected event
		_coinScript.CoinCollected += OnCoinCollected;
		_coinScript.CoinHitGround += OnCoinHitGround;
		_coinScript.CoinClicked += OnCoinClicked;
		
		if (this.CoinGenerated != null)
		{
			this.CoinGenerated(this.gameObject, EventArgs.Empty);
		}
	}
	
	private void OnCoinCollected(object sender, EventArgs args)
	{
		GameObject coin = (GameObject)sender;
		coin.renderer.enabled = false;
		if (this.CoinCollected != null)
		{
			this.CoinCollected(this.gameObject, EventArgs.Empty);
		}
	}
	
	private void OnCoinHitGround(object sender, EventArgs args)
	{
		// destroy current coin GameObject
		GameObject coin = (GameObject)sender;
		
		// destroy "CoinXPlaceHolder" parent GameObject which destroys all coin child GameObjects
		Destroy (coin.transform.parent.gameObject);
		
		// Instantiate a new coin
		this.InstantiateCoin();
	}
	
	private void OnCoinClicked(object sender, EventArgs args)
	{
		this.NotifyRainbowSelectedEvent();
	}
	#region Public methods
	/// <summary>
	/// Enabling spawns a coin at once; disabling leaves the current coin in place and only stops
	/// the replacement that would follow its hitting the ground.
	/// </summary>
	public void SetCoinsGeneration(bool enabled)
	{
		this._createCoins = enabled;
		if (enabled)
		{
			this.InstantiateCoin();
		}
	}
	#endregion Public methods
}
