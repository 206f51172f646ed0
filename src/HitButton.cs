using UnityEngine;

public class HitButton : MonoBehaviour {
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
	/// Fires on press; disabling this component does not unsubscribe from OnDown.
	/// </summary>
	private void OnButtonDown() {
		if(OnClick != null) {
			OnClick(this, System.EventArgs.Empty);
		}
	}
}
