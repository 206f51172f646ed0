/*
 * Runs a best-of-three rock-paper-scissors bonus whose payouts are fixed before play: StartBonus
 * has Display split the win amount into a queue of prizes, and each round either pays the next
 * prize to the player or scores for the opponent. Choosing a weapon slides the buttons away, picks
 * the opponent's weapon by weighted chance, updates the win counters and starts the clash through
 * DisplayClash. OnClashAnimationEnd runs the callback stored for that round. The callback either
 * brings the buttons back or, once either side has three wins, starts EndGame to pay any
 * completion reward, close the screen and call the bonus-end callback. The shown score moves by
 * tweening the displayedScoreProp property.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Dependencies.SmartLocalization;

namespace MelriRia.Bonuses
{
    [RequireComponent(typeof(Screen))]
    public class RockPaperScissors : AbstractPresetScoreBonus
    {
        public GameObject enemyClashSprite;
        public GameObject playerClashSprite;
        public RockPaperScissorsScoreBoard scoreBoard;
        public Sprite rockSprite;
        public Sprite paperSprite;
        public Sprite scissorSprite;
        public Animator bonusAnimator;
        /// <summary>
        /// Set by DisplayClash and invoked by OnClashAnimationEnd, so each clash runs the
        /// continuation passed in for that round.
        /// </summary>
        private Action onEndClashAnimation;
        /// <summary>
        /// Cleared on every weapon choice and set only when the round pays a prize;
        /// onPlayerWeaponHit reads it to decide whether coins fly to the score board.
        /// </summary>
        private bool clashPaidMoneyPrize = false;
        public AudioClip hitSound;
        public AudioClip backgroundSound;
        private int _displayedScoreProp = 0;
        /// <summary>
        /// Set by Display when the generator returns a fourth result; EndGame then pays the prize
        /// left in the queue.
        /// </summary>
        private bool hasCompletionReward = false;
        /// <summary>
        /// The setter also rewrites the score text, so a tween that animates this property updates
        /// the display on every step; addToScore refers to it by the name string, which must match
        /// it.
        /// </summary>
        public int displayedScoreProp
        {
            set
            {
                _displayedScoreProp = value;
                scoreText.text = Tools.getNumericFormatString(value);
            }

            get { return _displayedScoreProp; }
        }

        /// <summary>
        /// Percent chance per round of a tie, rolled first.
        /// </summary>
        private const int WIN_REVENGE_PERCENTAGE = 20;
        /// <summary>
        /// Percent chance the opponent wins a non-tie round while it has fewer than two wins. With
        /// prizes left and enemyWins below 2, a round is a tie 20% of the time, an opponent win 80%
        /// × 70% = 56%, and a player win 24%.
        /// </summary>
        private const int REVENGE_FOR_MONEY_PERCENTAGE = 70;
        /// <summary>
        /// The machine's lowest bonus denomination once StartBonus runs; amounts must be a multiple
        /// of it, or Display logs and leaves moneyPrizes empty.
        /// </summary>
        private int scoreStep = 25;
        private Action onBonusEnd;
        /// <summary>
        /// The first side to reach 3 ends the game; the counts also set how many score board lights
        /// are lit.
        /// </summary>
        private int playerWins = 0;
        private int enemyWins = 0;


        /// <summary>
        /// Running total that addToScore tweens the displayed score toward.
        /// </summary>
        private int currentMoneyPrizeWin = 0;
        /// <summary>
        /// Prizes in payout order, taken from the front: one for each player win and, when
        /// hasCompletionReward is set, one more paid by EndGame.
        /// </summary>
        private List<int> moneyPrizes = new List<int>();

        private Screen screen;

        private List<WeaponSelectButton> weaponSelectionButtons = new List<WeaponSelectButton>();

        public GameObject player;
        public GameObject enemy;

        public GameObject InstructionsScreen;
        public GameObject infoScreen;
        public tk2dUIItem infoScreenButton;

        public tk2dTextMesh ChooseYourWeaponTextMesh;
        public tk2dTextMesh scoreText;

        public override void StartBonus(int scoreAmount, Action onBonusEnd)
        {
            if (ShouldShowInstructions)
            {
                UnityEngine.Object.Instantiate(InstructionsScreen);
            }
            this.onBonusEnd = onBonusEnd;
            // Must come before Display, whose divisibility check and generator call both use
            // scoreStep.
            scoreStep = LOWEST_BONUS_DENOMINATOR;
            Display(scoreAmount);

            SoundManager.sharedManager().crossInBackgroundMusic(backgroundSound);
        }

        void Start()
        {
            screen = GetComponent<Screen>();
            // Every child WeaponSelectButton is moved and enabled or disabled as a group, and its
            // selection event leads to onWeaponChoose.
            foreach (var button in GetComponentsInChildren<WeaponSelectButton>())
            {
                weaponSelectionButtons.Add(button);
                button.onWeaponSelect += onWeaponChoose;
            }

            // The clash sprites stay hidden until DisplayClash shows them.
            enemyClashSprite.SetActive(false);
            playerClashSprite.SetActive(false);


            infoScreenButton.OnClick += onInfoScreenPress;
        }

        private void onInfoScreenPress()
        {
            UnityEngine.Object.Instantiate(infoScreen);
        }

        private void DisplayClash(WeaponTypes playerWeapon, WeaponTypes enemyWeapon, Action onEnd)
        {
            enemyClashSprite.SetActive(true);
            enemyClashSprite.GetComponent<SpriteRenderer>().sprite = getSpriteForWeaponType(enemyWeapon);

            playerClashSprite.SetActive(true);
            playerClashSprite.GetComponent<SpriteRenderer>().sprite = getSpriteForWeaponType(playerWeapon);

            this.onEndClashAnimation = onEnd;

            // The trigger names must match the Animator's parameters. The outcome is worked out
            // again from the two weapons, which onWeaponChoose picked to agree with the counter it
            // updated.
            if (playerWeapon == enemyWeapon)
            {
                bonusAnimator.SetTrigger("Tie");
            }
            else if (isTwoWeaponsWin(playerWeapon, enemyWeapon))
            {
                bonusAnimator.SetTrigger("Win");
            }
            else
            {
                bonusAnimator.SetTrigger("Lose");
            }
        }

        /// <summary>
        /// True only when the player's weapon beats the enemy's. For example, PAPER against ROCK is
        /// true, ROCK against PAPER is false, and equal weapons are false.
        /// </summary>
        private bool isTwoWeaponsWin(WeaponTypes playerWeapon, WeaponTypes enemyWeapon)
        {
            if (playerWeapon == WeaponTypes.PAPER && enemyWeapon == WeaponTypes.ROCK)
            {
                return true;
            }

            if (playerWeapon == WeaponTypes.SCISSORS && enemyWeapon == WeaponTypes.PAPER)
            {
                return true;
            }

            if (playerWeapon == WeaponTypes.ROCK && enemyWeapon == WeaponTypes.SCISSORS)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any value other than PAPER or ROCK falls through to the scissors sprite.
        /// </summary>
        private Sprite getSpriteForWeaponType(WeaponTypes weaponType)
        {
            if (weaponType == WeaponTypes.PAPER)
            {
                return paperSprite;
            }
            else if (weaponType == WeaponTypes.ROCK)
            {
                return rockSprite;
            }
            else
            {
                return scissorSprite;
            }
        }

        private void OnClashAnimationEnd()
        {
            // The round's continuation runs before the sprites are hidden. The lights then catch
            // up with the counters, which were already incremented before the clash began.
            onEndClashAnimation();
            enemyClashSprite.SetActive(false);
            playerClashSprite.SetActive(false);

            scoreBoard.showEnemyWinLights(enemyWins);
            scoreBoard.showPlayerWinLights(playerWins);
        }


        private void EnableUI()
        {
            // Called only after the buttons have slid back up at the end of a round.
            foreach (var button in weaponSelectionButtons)
            {
                button.Enable();
            }

            infoScreenButton.enabled = true;
        }

        private void DisableUI()
        {
            // Called as soon as a weapon is chosen, so the buttons and info button stay switched
            // off for the whole round.
            foreach (var button in weaponSelectionButtons)
            {
                button.Disable();
            }

            infoScreenButton.enabled = false;
        }

        /// <summary>
        /// Returns the weapon that the chosen one beats, so the player wins: PAPER gives ROCK, ROCK
        /// gives SCISSORS, anything else gives PAPER.
        /// </summary>
        private WeaponTypes getVectoryWeaponFor(WeaponTypes chosenWeapon)
        {
            if (chosenWeapon == WeaponTypes.PAPER)
            {
                return WeaponTypes.ROCK;
            }
            else if (chosenWeapon == WeaponTypes.ROCK)
            {
                return WeaponTypes.SCISSORS;
            }

            return WeaponTypes.PAPER;
        }

        /// <summary>
        /// Returns the weapon that beats the chosen one: PAPER gives SCISSORS, ROCK gives PAPER,
        /// anything else gives ROCK.
        /// </summary>
        private WeaponTypes getLoseWeaponFor(WeaponTypes chosenWeapon)
        {
            if (chosenWeapon == WeaponTypes.PAPER)
            {
                return WeaponTypes.SCISSORS;
            }
            else if (chosenWeapon == WeaponTypes.ROCK)
            {
                return WeaponTypes.PAPER;
            }

            return WeaponTypes.ROCK;
        }

        private void onEnemyWeaponHit()
        {
            enemyClashSprite.GetComponentInChildren<ParticleSystem>().Play();
            SoundManager.sharedManager().playEffectAndDestroy(hitSound);
        }

        private void onPlayerWeaponHit()
        {
            playerClashSprite.GetComponentInChildren<ParticleSystem>().Play();
            SoundManager.sharedManager().playEffectAndDestroy(hitSound);

            if (clashPaidMoneyPrize)
            {
                // Coins start 200 units below the score board and fly up to it, only in rounds
                // that paid a prize.
                var startPosition = scoreBoard.transform.position - new Vector3(0, 200, 0);

                Tools.ShootCoinsAt(startPosition, scoreBoard.transform.position, 1, 10, this);
            }
        }

        private void addPlayerVictory()
        {
            playerWins++;
        }

        private void addEnemyVictory()
        {
            enemyWins++;
        }

        private void addToScore(int score, float delay)
        {
            currentMoneyPrizeWin += score;

            // Stops any score tween still running, so that two tweens never drive
            // displayedScoreProp at once; the new tween runs from the current shown value to the
            // updated total.
            Go.killAllTweensWithTarget(this);
            var fullTweenConfig = new GoTweenConfig();
            fullTweenConfig.delay = delay;
            fullTweenConfig.setEaseType(GoEaseType.ExpoInOut);

            fullTweenConfig.addTweenProperty(new IntTweenProperty("displayedScoreProp", currentMoneyPrizeWin));

            var tween = new GoTween(this, 2f, fullTweenConfig, (completedTween) =>
            {
                // Writes the backing field directly, so the stored value ends exactly on the total
                // without another text update.
                _displayedScoreProp = currentMoneyPrizeWin;
            });

            Go.addTween(tween);
        }

        private GoTween getUIMovementTween(GameObject gameObject, float yMovement)
        {
            var fullTweenConfig = new GoTweenConfig();
            fullTweenConfig.setEaseType(GoEaseType.ExpoInOut);
            // The move is relative to the current position. onWeaponChoose slides by -300 and
            // later by +300, so the buttons return to where they started.
            fullTweenConfig.addTweenProperty(new PositionTweenProperty(new Vector3(0, yMovement, 0), true, true));

            return new GoTween(gameObject.transform, 1f, fullTweenConfig);
        }

        private void HideChooseWeaponText()
        {
            // Stops a fade that is still running so that showing and hiding don't fight over the
            // color.
            Go.killAllTweensWithTarget(ChooseYourWeaponTextMesh);
            var fullTweenConfig = new GoTweenConfig();
            fullTweenConfig.setEaseType(GoEaseType.Linear);
            fullTweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1f, 1f, 1f, 0f)));

            Go.addTween(new GoTween(ChooseYourWeaponTextMesh, 1f, fullTweenConfig));
        }

        private void ShowChooseWeaponText()
        {
            Go.killAllTweensWithTarget(ChooseYourWeaponTextMesh);
            var fullTweenConfig = new GoTweenConfig();
            fullTweenConfig.setEaseType(GoEaseType.Linear);
            fullTweenConfig.addTweenProperty(new ColorTweenProperty("color", new Color(1f, 1f, 1f, 1f)));

            var tween = new GoTween(ChooseYourWeaponTextMesh, 1f, fullTweenConfig, (completedTween) =>
            {

            });
            Go.addTween(tween);
        }

        private void onWeaponChoose(WeaponTypes weapon, GameObject button)
        {
            var chosenWeapon = weapon; 
            // A fresh round pays nothing until the prize branch below sets this.
            clashPaidMoneyPrize = false;

            HideChooseWeaponText();

            var tweenFlow = new GoTweenFlow();
            foreach (var weaponButton in weaponSelectionButtons)
            {
                var offset = 0f;
                if (weaponButton.gameObject == button)
                {
                    // The chosen button leaves half a second after the others.
                    offset = 0.5f;
                }
                tweenFlow.insert(offset, getUIMovementTween(weaponButton.gameObject, -300));
            }
            tweenFlow.insert(0, getUIMovementTween(infoScreenButton.gameObject, -300));
            DisableUI();

            tweenFlow.setOnCompleteHandler(a=>
            {

                // Starts as a tie, and the branches below replace it. A tie changes neither
                // counter.
                var enemyChosenWeapon = chosenWeapon;

                if (UnityEngine.Random.Range(0,100) < WIN_REVENGE_PERCENTAGE)
                {
                    enemyChosenWeapon = chosenWeapon;
                } 
                else
                {
                    // Once the opponent has two wins this branch is skipped, so a non-tie round
                    // goes to the player while any prize remains.
                    if (enemyWins < 2 && UnityEngine.Random.Range(0, 100) < REVENGE_FOR_MONEY_PERCENTAGE)
                    {
                        enemyChosenWeapon = getLoseWeaponFor(chosenWeapon);
                        addEnemyVictory();
                    }
                    else if(moneyPrizes.Count == 0)
                    {
                        enemyChosenWeapon = getLoseWeaponFor(chosenWeapon);
                        addEnemyVictory();
                    }
                    else
                    {
                        // The score tween starts 2.5 seconds after this point; the prize is
                        // removed right away so the next win pays the following one.
                        addToScore(moneyPrizes[0], 2.5f);
                        moneyPrizes.RemoveAt(0);

                        addPlayerVictory();
                        clashPaidMoneyPrize = true;

                        enemyChosenWeapon = getVectoryWeaponFor(chosenWeapon);
                    }
                }

                // Decided before the clash so that the callback sees the final counters; reaching
                // 3 wins on either side ends the game.
                bool isGameOver = false;
                if (playerWins == 3 || enemyWins == 3)
                {
                    isGameOver = true;
                }

                DisplayClash(chosenWeapon, enemyChosenWeapon, () =>
                {
                    if (isGameOver)
                    {
                        StartCoroutine(EndGame());
                    }
                    else
                    {
                        var tweenFlow2 = new GoTweenFlow();
                        foreach (var weaponButton in weaponSelectionButtons)
                        {
                            tweenFlow2.insert(0, getUIMovementTween(weaponButton.gameObject, +300));
                        }
                        tweenFlow2.insert(0, getUIMovementTween(infoScreenButton.gameObject, +300));
                        tweenFlow2.setOnCompleteHandler((a2) =>
                        {
                            EnableUI();
                            ShowChooseWeaponText();
                        });
                        tweenFlow2.play();
                    }
                });
            
            });

            tweenFlow.play();


        }

        private IEnumerator EndGame()
        {
            // With a completion reward, EndGame pays the prize left in the queue, shoots coins
            // from the board to the player and waits 5 seconds. Without one, it waits 4 seconds.
            // If the reward is flagged but the queue is empty, it closes at once.
            if (hasCompletionReward)
            {
                if (moneyPrizes.Count > 0)
                {
                    addToScore(moneyPrizes[0], 0f);
                    Tools.ShootCoinsAt(scoreBoard.transform.position, player.transform.position, 2, 20, this);

                    yield return new WaitForSeconds(5);
                }
            }
            else
            {
                yield return new WaitForSeconds(4);
            }

            SoundManager.sharedManager().crossOutBackgroundMusic();
            // onBonusEnd runs only after the screen has finished closing.
            screen.Close(() =>
            {
                onBonusEnd();
            });
        }


        private void Display(int winAmount)
        {
            // For example, 100 with a step of 25 passes, while 110 fails and leaves moneyPrizes
            // empty and hasCompletionReward false.
            if (winAmount % scoreStep != 0)
            {
                Debug.Log("cant display bonus");
                return;
            }

            var generator = (LimitedLengthBonusResultsGeneratorWithCompletionReward)BonusResultsGeneratorFactory
                .GetResultsGenerator(BonusResultsGeneratorFactory.BonusResultsGeneratorType
                    .LimitedLengthWithCompletionReward);
            // Asks for three results sized by scoreStep; a fourth result means a completion
            // reward is included.
            var bonusResults = generator.GenerateBonusResults(winAmount, 3, this.scoreStep);

            if (bonusResults.Count == 4)
            {
                hasCompletionReward = true;
            }

            foreach (var result in bonusResults)
            {
                moneyPrizes.Add((int)result.EntryValue);
            }
        }
    }
}
