/*
 * Animates a decorative airship that rocks between +5 and -5 degrees and keeps crossing the
 * screen. Start derives two x positions from the renderer's width and starts both loops. After a
 * ten-second delay the ship flies leftward. Each finished 30-second crossing starts one in the
 * other direction, swapping the sprite and the active particle group.
 */
using UnityEngine;
using System.Collections;

namespace MelriRia.GUI
{
	public class LegendSlotsLobbyMoreGamesAirship : MonoBehaviour
	{
		private enum RotationDirection
		{
			clockWise = 0,
			counterclockWise,
		}

		private enum MotionDirection
		{
			right = 0,
			left
		}

		public GameObject _leftParticlesGroup;
		public GameObject _rightParticlesGroup;

		private Vector3 _leftFlightStart;
		private Vector3 _rightFlightStart;
		private tk2dSprite _airshipSprite;


		// Use this for initialization
		void Start()
		{
			_airshipSprite = this.GetComponent<tk2dSprite>();

			StartRotateTween(RotationDirection.clockWise);

			_leftFlightStart = this.transform.position;
			// _leftFlightStart is the high-x end, one sprite width past x 1024. A leftward flight
			// starts there and ends one width below x 0.
			_leftFlightStart.x = 1024f + this.renderer.bounds.size.x;

			_rightFlightStart = this.transform.position;
			// This mirrors the left start at one sprite width below x 0; a 200-wide sprite thus
			// travels between x -200 and x 1224.
			_rightFlightStart.x = -this.renderer.bounds.size.x;

			// The ship waits at the high-x start during the delay, so the first leftward flight
			// begins where it already sits.
			this.transform.position = _leftFlightStart;

			this.StartCoroutine(this.AirshipFlightCoroutine());
		}

		// Update is called once per frame
		void Update()
		{
		}

		private void StartRotateTween(RotationDirection direction)
		{
			// Each five-second sine tween turns the ship to +5 or -5 degrees on z, and its
			// callback starts the opposite turn, so the rocking never stops.
			float endAngle = direction == RotationDirection.clockWise ? 5f : -5f;
			var config = new GoTweenConfig();
			config.addTweenProperty(new RotationTweenProperty(new Vector3(0.0f, 0.0f, endAngle), false, true))
				.setEaseType(GoEaseType.SineInOut);
			var tween = new GoTween(transform, 5f, config,
			(a) => {
				RotationDirection newDirection = direction == RotationDirection.clockWise ? RotationDirection.counterclockWise : RotationDirection.clockWise;
				StartRotateTween(newDirection);
			});
			Go.addTween(tween);
		}

		IEnumerator AirshipFlightCoroutine()
		{
			yield return new WaitForSeconds(10.0f);
			this.MoveInDirection(MotionDirection.left, 30.0f);
		}

		#region Flight Path Code

		private void Move(MotionDirection direction, float duration)
		{
			MotionDirection opposite = direction == MotionDirection.left ? MotionDirection.right : MotionDirection.left;
			MoveInDirection(opposite, duration);
		}

		private void MoveInDirection(MotionDirection direction, float duration)
		{
			Vector3 end;
			// Each crossing first snaps to its start point, and the sprite name and active
			// particle group are set to match the direction of travel.
			if (direction == MotionDirection.right) {
				transform.position = _rightFlightStart;
				end = _leftFlightStart;
				_airshipSprite.SetSprite("airship_right");
				_leftParticlesGroup.SetActive(false);
				_rightParticlesGroup.SetActive(true);
			}
			else {
				transform.position = _leftFlightStart;
				end = _rightFlightStart;
				_airshipSprite.SetSprite("airship_left");
				_leftParticlesGroup.SetActive(true);
				_rightParticlesGroup.SetActive(false);
			}

			var config = new GoTweenConfig();
			config.addTweenProperty(new PositionTweenProperty(end, false, false))
				.setEaseType(GoEaseType.Linear);
			// The linear ease keeps speed constant. The callback passes the same duration on, so
			// every crossing takes the 30 seconds set in the coroutine.
			var tween = new GoTween(transform, duration, config,
			                        (a) => {
				MotionDirection opposite = direction == MotionDirection.left ? MotionDirection.right : MotionDirection.left;
				MoveInDirection(opposite, duration);
			});
			Go.addTween(tween);
		}

		#endregion
	}
}
