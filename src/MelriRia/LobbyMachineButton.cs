/*
 * Raises onMachinePress with machineName whenever its tk2d button is clicked; LobbyGUI subscribes
 * to this for every child button.
 */
using System;
using UnityEngine;

namespace MelriRia
{
	public class LobbyMachineButton : MonoBehaviour
	{
		public tk2dUIItem button;
		public string machineName;
		public Action<string> onMachinePress;
	
		void Awake()
		{
			button.OnClick += onButtonPress;	
		}
		
		private void onButtonPress()
		{
			onMachinePress(machineName);
		}
		
		void Update()
		{
	
		}
	}
}
