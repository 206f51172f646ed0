/*
 * Shows or hides the pot's renderers and box collider together, and sets its sprite to pot0
 * through pot3 by fill level; the pot starts hidden, so coins cannot land in it until it is shown.
 */
using UnityEngine;

public class PotScript : MonoBehaviour {

	private const int MAX_FILL_LEVEL = 4;
	
	// Use this for initialization
	void Awake () {
	}

	// Use this for initialization
	void Start () {
		SetVisible(false);
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void SetVisible(bool visible)
	{
		foreach (Renderer renderer in this.GetComponentsInChildren<Renderer>())
		{
			renderer.enabled = visible;
		}
		this.renderer.enabled = visible;
		
		BoxCollider2D boxCollider = GetComponent<BoxCollider2D>();
		boxCollider.enabled = visible;
	}
	
	public void SetFillLevel(int level)
	{
		// Valid levels run from 0 to 3; any other value is logged and ignored.
		if ((level < 0) || (level > (MAX_FILL_LEVEL - 1)))
		{
			Debug.Log(string.Format("Invalid level value. level={0}", level));
			return;
		}
		
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		sprite.SetSprite ( string.Format("pot{0}", level) );
	}
}
