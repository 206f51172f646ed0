using UnityEngine;

public class GoButton : MonoBehaviour {
	public System.EventHandler OnClick;
	
	// Use this for initialization
	void Start () {
	    tk2dUIItem uiItem = GetComponent<tk2dUIItem>();
	    uiItem.OnDown += OnButtonDown;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Fires on press, not on release.
	/// </summary>
	private void OnButtonDown() {
		if(OnClick != null) {
			OnClick(this, System.EventArgs.Empty);
		}
	}
}
