/*
 * Concrete lobby GUI built on tk2d widgets: it turns clicks into the AbstractLobbyGUI events
 * (OnMachinePress, OnOpenStore, OnCollectPress, OnSettingsPress) and passes balance, level and
 * collect updates on to helper components. Awake creates the balance and level helpers and hooks
 * every child LobbyMachineButton, so machine buttons have to be children when Awake runs. Start
 * hooks the store, collect and settings buttons.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MelriRia
{
	public class LobbyGUI : AbstractLobbyGUI
	{
		public tk2dUIItem openStoreButton;
		public tk2dTextMesh balanceText;
		MelriRia.GUI.GUIBalanceComponent balanceComponent;
		
		public tk2dTextMesh levelLabel;
		public tk2dUIProgressBar levelProgress;
		public tk2dTextMesh levelProgressLabel;
		MelriRia.GUI.GUILevelComponent levelComponent;
		
		public CollectButton collectButton;
		public tk2dUIItem settingsButton;
		
		private List<LobbyMachineButton> buttons = new List<LobbyMachineButton>();		
		
		void Awake()
		{
			this.balanceComponent = MelriRia.GUI.GUIBalanceComponent.Create(this.balanceText, gameObject);
			this.levelComponent = new MelriRia.GUI.GUILevelComponent(levelProgress, levelLabel, levelProgressLabel);
			
			LobbyMachineButton[] localButtons = GetComponentsInChildren<LobbyMachineButton>(); 
			foreach (LobbyMachineButton b in localButtons)
			{
				this.buttons.Add(b);
				// Each child button's name is passed straight on as OnMachinePress.
				b.onMachinePress += (string name) => {
					this.OnMachinePress(name);
				};
			}
		}
				
		void Start()
		{
			openStoreButton.OnClick += onOpenStorePress;
			
			collectButton.OnCollectPress += onCollectPress;
			settingsButton.OnClick += onSettingsPress;
		}
		
		private void onCollectPress()
		{
			OnCollectPress();
		}
		
		private void onSettingsPress()
		{
			OnSettingsPress();
		}
		
		public override void setLevelProgress (int level, long progress)
		{
			// Arguments are passed to setScore with progress first and level second.
			this.levelComponent.setScore(progress, level);
		}
		
		public override void setLevel (int level)
		{
			this.levelComponent.setLevel(level);
		}
		
		public override void setCollectState (bool canCollect, string collectTimeString)
		{
			// The collect button shows its text and is enabled only when collecting is possible.
			this.collectButton.Display(canCollect, collectTimeString);
			this.collectButton.setEnabled(canCollect);
		}
		
		public override void setBalance (long balance)
		{
			// Animates over a default of 1 second.
			this.balanceComponent.setBalance(balance, 1.0f);
		}
		
		public override void setBalanceImmediate (long balance)
		{
			this.balanceComponent.setImmediate(balance);
		}
		
		public override void setBalance (long balance, float duration)
		{
			this.balanceComponent.setBalance(balance, duration);
		}
		
		public override void shootCoinsAnimation ()
		{
			// Coins fly from the collect button's position to the balance text's position.
			Tools.ShootCoinsAt( this.collectButton.transform.position, this.balanceText.transform.position, 2.0f, 20, this);
		}
		
		private void onMachineButtonPress(string machineName)
		{
			OnMachinePress(machineName);
		}
		
		private void onOpenStorePress()
		{
			OnOpenStore();
		}
		
		void Update()
		{

		}
	}
}
