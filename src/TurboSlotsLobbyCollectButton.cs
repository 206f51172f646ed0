/*
 * Shows the collect bonus button. When collection is possible it shows the collect sprite at full
 * colour; otherwise it shows a countdown text. Presses are reported through OnCollectPress.
 */
using System;
using UnityEngine;

public class TurboSlotsLobbyCollectButton : MonoBehaviour
{
	public tk2dUIItem button;
	public tk2dTextMesh textMesh;
	public tk2dSprite buttonGraphic;
	public GameObject collectSprite;
	private bool _showCollectSign;
    public Action OnCollectPress;

	// Use this for initialization
	void Start ()
    {
	    // Subscribes to OnDown, so the press is reported as soon as the item is pressed down.
	    button.OnDown += onCollect;
	}

    private void onCollect()
    {
        OnCollectPress();
    }

    public void Display(bool canCollect, string newTimeString)
    {
        if (canCollect)
        {
            _showCollectSign = true;
            buttonGraphic.color = new Color(1f, 1f, 1f, 1f);
            textMesh.color = new Color(1f, 1f, 1f, 1f);
            gameObject.SetActive(true);
            collectSprite.SetActive(true);
            textMesh.text = string.Empty;
        }
        else
        {
            collectSprite.SetActive(false);
            textMesh.text = newTimeString;
        }
    }

    public void setEnabled(bool isEnabled)
    {
        button.enabled = isEnabled;
        // The disabled state keeps the collect sprite visible at half alpha (0.5) instead of full
        // alpha.
        if (isEnabled)
            collectSprite.renderer.material.color = new Color(1f, 1f, 1f, 1f);
        else
            collectSprite.renderer.material.color = new Color(1f, 1f, 1f, 0.5f);
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
