/*
 * Keeps at most one open dialog per name. Both display methods turn away a name that is already
 * open by logging and returning null. Otherwise they load a prefab through ResourceManager,
 * instantiate it, initialise its Dialog component and register it. Registration subscribes to the
 * dialog's close event, and the close handler unsubscribes and drops the entry, which frees the
 * name for reuse. The single instance is created eagerly in a static field.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelriRia
{
	public class DialogManager {
		public static readonly string EXIT_DIALOG_NAME			 = "EXIT_DIALOG";
		public static readonly string PURCHASE_ALERT	= "PURCHASE_ALERT";
		
		// Enforce Singletonpattern
		private static readonly DialogManager instance = new DialogManager();
		
		// Tell C# compiler not to mark type as 'beforefieldinit' if the static constructor can't be used
		static DialogManager()  {			
		}
		
		public static DialogManager sharedManager()  {
			return instance;
		}	

		private Dictionary<string,Dialog> _activeAlerts = new Dictionary<string, Dialog>();	
		
		private DialogManager(){
		}
		
		public bool isDialogDisplayed(string name){
			return _activeAlerts.ContainsKey(name);
		}
		
		private void addActiveDialog(string name, Dialog d){
			// Add throws on a duplicate key; both callers rule this out by checking
			// isDialogDisplayed first.
			_activeAlerts.Add(name, d);
			d.onDialogClose += this.onDialogClose;
		}
		
		public Dialog displayAlert(string name, string message, string button1Text, string resourceTag){
			
			if(isDialogDisplayed(name) == true){
				Debug.Log("only one Dialog by the same name can be displayed");
				return null;
			}
			
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("Alert", resourceTag);
			GameObject alert = (GameObject)GameObject.Instantiate(prefab);

			Dialog script = alert.GetComponent<Dialog>();
			script.Construct(name, message, button1Text, button1Text);
			addActiveDialog(name, script);
			
			return script;
		}
		
		public Dialog displayDialog(string name, string message, string button1Text, string button2Text, string resourceTag){
			if(isDialogDisplayed(name) == true){
				Debug.Log("only one Dialog by the same name can be displayed");
				return null;
			}
			
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab("Dialog", resourceTag);
			GameObject dialogItem = (GameObject)GameObject.Instantiate(prefab);
			
			Dialog script = dialogItem.GetComponent<Dialog>();
			script.Construct(name, message, button1Text, button2Text);
			addActiveDialog(name, script);
			
			return script;
		}

		private void onDialogClose(Dialog d){
			d.onDialogClose -= this.onDialogClose;
			// Removes the entry by the dialog's dialogName, so this relies on that value matching
			// the name the dialog was registered under. Remove on a missing key just returns
			// false.
			_activeAlerts.Remove(d.dialogName);
		}
	}
}
