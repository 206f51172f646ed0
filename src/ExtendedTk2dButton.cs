/*
 * Switches a tk2d UI button on or off, optionally swapping its child sprite and greying its label.
 */
using UnityEngine;

public class ExtendedTk2dButton : tk2dUIItem
{
	public string disabledSpriteName;
	public string enabledSpriteName;
	
	public void setEnabled(bool isEnabled, bool changeSprite)
	{
		this.enabled = isEnabled;
		var mySprite = this.GetComponentInChildren<tk2dSprite>();
		if(mySprite) {
			if(changeSprite) {
				if(isEnabled) {
					mySprite.SetSprite(mySprite.GetSpriteIdByName(enabledSpriteName));
				}
				else {
					mySprite.SetSprite(mySprite.GetSpriteIdByName(disabledSpriteName));
				}
			}
			// Labels are searched only beneath the sprite; with no sprite, the label colour stays
			// unchanged.
			var myLabel = mySprite.GetComponentInChildren<tk2dTextMesh>();
			if(myLabel) {
				if(this.enabled) {
					myLabel.color = Color.white;
				}
				else {
					myLabel.color = Color.grey;
				}
			}
		}
	}
}
