/*
 * Shows a coin balance in a text label, jumping straight to lower values and animating rises.
 * currentBalance is what the label shows, and targetBalance is the value the latest set aims at. A
 * rise tweens the public balance property by its name, so every tick rewrites the label, and the
 * completion callback then writes the exact target.
 */
using UnityEngine;
using MelriRia;

namespace MelriRia.GUI {
	public class GUIBalanceComponent : MonoBehaviour {
		
		public tk2dTextMesh balanceLabel;
		
		private long currentBalance;
		private long targetBalance;
		
		public long balance {
			get{
				return this.currentBalance;
			}
			
			set{
				this.currentBalance = value;
				this.balanceLabel.text = Tools.getNumericFormatString(value);
			}
		}
		
		public static GUIBalanceComponent Create(tk2dTextMesh balanceLabel, GameObject parent){
			
			GameObject gobj = new GameObject("GUIBalanceComponent");
			gobj.transform.parent = parent.transform;
			
			GUIBalanceComponent balanceComponent = gobj.AddComponent<GUIBalanceComponent>();
			balanceComponent.Construct(balanceLabel);
			
			return balanceComponent;
		}
		
		void Construct(tk2dTextMesh balanceLabel){
			this.balanceLabel = balanceLabel;
		}
		
		public void setImmediate(long balance){
			this.targetBalance = balance;
			this.balance = balance;
		}
		
		/// <summary>
		/// The change is added to the balance the last set or rise aims at, so an unfinished rise
		/// goes on from where it is to the sum.
		/// </summary>
		public void addToDisplayedBalance(long change){
			this.setBalance(this.targetBalance + change, 1f);
		}
		
		public void setBalance(long balance, float riseAnimationDuration){
			// A new set cancels any rise still running, so the new tween starts from the value
			// shown now.
			Go.killAllTweensWithTarget(this);
			this.targetBalance = balance;
			
			if(balance <= this.currentBalance){
				this.balance = balance;
			} else {
				GoTweenConfig tweenConfig = new GoTweenConfig();
				// Example: with 500 shown, setBalance(800, 1f) eases the label from 500 to 800
				// over one second.
				tweenConfig.addTweenProperty(new LongTweenProperty("balance", balance, false));

				tweenConfig.setEaseType(GoEaseType.QuadOut);

				GoTween tween = new GoTween(this, riseAnimationDuration, tweenConfig, delegate(AbstractGoTween twn) {
					this.balance = balance;
				});
				Go.addTween(tween);
			}
		}
	}
}
