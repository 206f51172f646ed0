/*
 * Shows a level-up screen. Create instantiates the prefab and calls Construct, which stores the
 * level, bonus and close callback, writes the level text and sets the bet-unlock text. Construct
 * also starts a three-second tween that counts the shown bonus up from zero. Both buttons call
 * onClose. A click before the count ends jumps it to the end, and a later click stops and detaches
 * the particles, closes the Screen component and then runs the callback.
 */
using MelriRia;
using UnityEngine;

namespace MelriRia
{
	/// <summary>
	/// Screen here is the MelriRia component, not UnityEngine.Screen.
	/// </summary>
	[RequireComponent(typeof(Screen))]
	public class LevelUpScreen : MonoBehaviour
	{
		public delegate void OnClose();

		public tk2dUIItem screenButton;
		public tk2dUIItem closeButton;

		public tk2dTextMesh levelText;
		public tk2dTextMesh bonusText;
		public tk2dTextMesh betUnlockedText;

		public GameObject star;
		public GameObject particleEffect;

		private OnClose onCloseCallback;

		private Screen screen;

		private int newLevel;
		private long bonusAmount;

		private int displayedLevel;
		private long displayedBonusAmount;

		private bool isFinishedAnimation;

		private GoTween tween;

		public int displayedLevelProp {
			get {
				return displayedLevel;
			}

			set {
				displayedLevel = value;
			}
		}

		/// <summary>
		/// The tween target. LongTweenProperty writes it by name each step, and the setter
		/// refreshes bonusText.
		/// </summary>
		public long displayedBonusAmountProp {
			get {
				return displayedBonusAmount;
			}

			set {
				bonusText.text = Tools.getNumericFormatString(value);
				displayedBonusAmount = value;
			}
		}

		// Use this for initialization
		void Start ()
		{
			screen = GetComponent<Screen> ();
			screenButton.OnClick += onClose;
			closeButton.OnClick += onClose;
		}
		
		private void onClose ()
		{
			// Closing needs isFinishedAnimation, which only the tween's completion callback sets.
			// Until then a click skips the count-up instead.
			if (!isFinishedAnimation) {
				tween.complete ();
				return;
			}
			if (particleEffect != null) {
				particleEffect.particleSystem.Stop ();
				particleEffect.transform.parent = null;
			}

			screen.Close (() => {
				onCloseCallback ();
			});
		}

		public void Construct (int newLevel, long bonusAmount, OnClose onCloseCallback)
		{
			this.newLevel = newLevel;
			this.bonusAmount = bonusAmount;
			this.onCloseCallback = onCloseCallback;

			this.displayedBonusAmount = 0;
			// Starts one below the new level. Nothing in this class tweens it.
			this.displayedLevel = newLevel - 1;

			levelText.text = newLevel.ToString();

			DisplayWinAnimation ();

            if (LevelComponent.hasBetUnlock(newLevel))
            {
                betUnlockedText.renderer.enabled = true;
                // The \n splits the label across two lines.
                betUnlockedText.text = string.Format("NEW MAX BET \n{0} PER LINE", Tools.getNumericFormatString(LevelComponent.getMaxBetForLevel(newLevel)));
            }
            else
            {
                betUnlockedText.renderer.enabled = false;
            }
		}
		
		private void DisplayWinAnimation ()
		{
			GoTweenConfig tweenConfig = new GoTweenConfig ();
			tweenConfig.setEaseType (GoEaseType.SineIn);

			LongTweenProperty amountTween = new LongTweenProperty ("displayedBonusAmountProp", bonusAmount);
			tweenConfig.addTweenProperty (amountTween);

			tween = new GoTween (this, 3f, tweenConfig, delegate(AbstractGoTween obj) {
				this.isFinishedAnimation = true;
			});

			Go.addTween (tween);
		}

		public static void Create (int newLevel, long bonusAmount, string resourceRequestTag, OnClose onCloseCallback)
		{
			GameObject prefab = ResourceManager.sharedManager.LoadPrefab ("LevelUpScreen", resourceRequestTag);
			GameObject ins = (GameObject)Instantiate (prefab);

			LevelUpScreen script = ins.GetComponent<LevelUpScreen>();

			script.Construct(newLevel, bonusAmount, onCloseCallback);
		}
	}
}
