using System;
using System.Collections;
using UnityEngine;

namespace MelriRia {
	/// <summary>
	/// The flying sack: it crosses the screen showing its coins. A tap catches it, and so does the
	/// end of its flight; the coins then fly to the balance, the screen closes and the closed
	/// action runs.
	/// </summary>
	public class FlyingSackScreen : MonoBehaviour {
		public GameObject sack;
		public tk2dUIItem sackButton;
		public tk2dTextMesh amountText;
		public Vector3 flightMovement = new Vector3(-1000f, 0f, 0f);
		public float flightDuration = 4f;

		private const float COINS_DURATION = 2f;
		private const int COINS_AMOUNT = 10;

		private Action onClosed;
		private long coinAmount;
		private Vector3 balancePosition;
		private bool caught;

		public void setOnClosedAction(Action onClosed) {
			this.onClosed = onClosed;
		}

		public void setInitialCoinAmount(long coinAmount) {
			this.coinAmount = coinAmount;
		}

		public void informAboutBalanceCurrentPosition(Vector3 balancePosition) {
			this.balancePosition = balancePosition;
		}

		public void StartMoving() {
			amountText.text = Tools.getNumericFormatString(coinAmount);
			sackButton.OnClick += catchSack;
			GoTweenConfig config = new GoTweenConfig().addTweenProperty(new PositionTweenProperty(flightMovement, true, false));
			Go.addTween(new GoTween(sack.transform, flightDuration, config, (AbstractGoTween tween) => {
				catchSack();
			}));
		}

		private void catchSack() {
			if (caught) {
				return;
			}
			caught = true;
			Go.killAllTweensWithTarget(sack.transform);
			StartCoroutine(collectCoins());
		}

		private IEnumerator collectCoins() {
			Tools.ShootCoinsAt(sack.transform.position, balancePosition, COINS_DURATION, COINS_AMOUNT, this);
			yield return new WaitForSeconds(COINS_DURATION);
			if (onClosed != null) {
				onClosed();
			}
			Destroy(gameObject);
		}
	}
}
