/*
 * Animates cascading slot results on a ReelSystem. When no cascade is pending, a result's symbols
 * are loaded, hidden and replayed as temporary copies that fall into place. When a result follows
 * a cascading one, the previous result's winning symbols are removed, the survivors slide down and
 * replacements taken from the new result drop in. Each path builds one GoTweenFlow of temporary
 * symbols. The flow's completion handler reloads the grid from lastSpinningResult, restores
 * visibility, destroys the copies and clears the animating flag before invoking onAnimationEnd.
 * animateSpin stores the new result after starting the flow, so the handler loads the new result's
 * symbols.
 */
using UnityEngine;
using System.Collections.Generic;
using MelriRia;
using System;

public class CascadingSpinAnimator : ISpinAnimator 
{
	/// <summary>
	/// Stagger step in seconds; a tween's start time in the flow is its order multiplied by this
	/// value.
	/// </summary>
	private const float STARTING_SYMBOL_DELAY = 0.2f;
	/// <summary>
	/// Minimum seconds between two landing sounds, so symbols that land together produce one sound.
	/// </summary>
	private const float SOUND_DELAY = 0.1f;
	/// <summary>
	/// The same throttle for the collapse sound of winning symbols, which are all handled within
	/// one loop.
	/// </summary>
	private const float COLLAPSE_SOUND_DELAY = 0.1f;

	private string machineTag = string.Empty;

	private ReelSystem reelSystem;

	/// <summary>
	/// Result shown by the previous call; when it has a cascade, the next call collapses into it
	/// instead of dropping a fresh grid.
	/// </summary>
	private CascadingSpinResult lastSpinningResult;

	/// <summary>
	/// Time.time of the last collapse sound; it starts at zero, so the first sound needs Time.time
	/// above the delay.
	/// </summary>
	private float _collapseSoundLastFrameTime = 0.0f;

	private float _bloopSoundLastFrameTime = 0.0f;

	/// <summary>
	/// Set when a cascade result starts animating and cleared in finishAnimation; IsAnimatingSpin
	/// reads it.
	/// </summary>
	private bool _isAnimatingReels = false;

	private Action _onAnimationEnd;

	private MachineSettings machineSettings;

	public CascadingSpinAnimator(ReelSystem reelSystem, MachineSettings machineSettings)
	{
		this.reelSystem = reelSystem;
		this.machineTag = machineSettings.MACHINE_TAG;
		this.machineSettings = machineSettings;
	}

	public Action onAnimationEnd
	{
		get	{ return this._onAnimationEnd; }
		set { this._onAnimationEnd = value; }
	}

	public void animateSpin(ISpinResult spinResult)
	{
		// Any other result type only logs an error: the flag stays false and onAnimationEnd is not
		// invoked.
		if (spinResult.spinResultType == SPIN_RESULT_TYPE.CASCADE)
		{
			this._isAnimatingReels = true;

			CascadingSpinResult newCascadingSpinResult = (CascadingSpinResult)spinResult;

			// A first spin, or one after a result without a cascade, takes the fresh-drop path;
			// otherwise the previous result's wins are collapsed and filled from this result.
			if (this.lastSpinningResult != null && this.lastSpinningResult.hasCascade)
			{
				this.CollapseNewSpinsInto(this.lastSpinningResult, spinResult);
			}
			else
			{
				this.reelSystem.loadSymbols(spinResult.resultSet.actualSymbolsArray);

				this.symbolStripFinishAnimate();

				this.objectsDroppingDownIntoView();
			}

			// Stored after the flow has been started; the completion handlers read this field when
			// the flow finishes, so they load this result, not the previous one.
			this.lastSpinningResult = newCascadingSpinResult;
		}
		else
		{
			Debug.LogError("Cannot use Spin Result to display Cascading Spin");
		}
	}

	private void finishAnimation()
	{
		// Cleared before the callback so that code reacting to the end sees no spin in progress.
		this._isAnimatingReels = false;

		this.onAnimationEnd();
	}

	private void objectsDroppingDownIntoView()
	{
		// The real grid symbols stay hidden during the drop; only the temporary copies are visible
		// until the completion handler shows the grid again.
		this.InitializeInvisibleSymbolsForCascadeDrop();

		GoTweenFlow tweenFlow = new GoTweenFlow();

		List<Symbol> newSymbols = new List<Symbol>();

		// Loop through Reels
		for(int reelIndex = 0; reelIndex < this.reelSystem.reelsList.Count; ++reelIndex)
		{   
			// Next Reel
			Reel reel = this.reelSystem.reelsList[reelIndex];
			
			// List Check
			int symbolsOnReelCount = reel.symbolList.Count;
				
			for (int i = 0; i < symbolsOnReelCount; ++i)
			{
				Symbol symbol = reel.symbolList[i];
					
				// Add Symbol Data
					// Assign Randomized Symbol Graphics
					Symbol newSymbol = this.reelSystem.InstantiateSymbol(this.machineTag);
					// Choose random set of graphics for symbol if more than one
					List<string> spriteNames = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);
					newSymbol.setSymbol(symbol.symbolIndex, spriteNames, this.machineSettings.HEIGHT_CONFIGURATION);
					
					// Order counts up from the last index: with 3 symbols, index 0 gets order 3
					// and index 2 gets order 1, so index 2 starts first at 0.2 s and index 0 last
					// at 0.6 s.
					int orderRelativeToSpin = symbolsOnReelCount - i;
					// Reposition
					newSymbol.transform.position = reel.positionToAdd + new Vector3(0, reel.yDistanceBetweenSymbols * (orderRelativeToSpin + (symbolsOnReelCount - 1)), 0);
					
					// Every copy falls the full reel height. With 3 symbols, index 0 goes from 5
					// to 2 spacings above positionToAdd and index 2 from 3 to 0.
					float distance = -1 * (reel.yDistanceBetweenSymbols * symbolsOnReelCount);
					
					tweenFlow.insert(orderRelativeToSpin * STARTING_SYMBOL_DELAY, this.tweenSymbolDown(newSymbol, distance, this.play_bloop_sound));

				newSymbols.Add(newSymbol);
			}
		}
		
		// Runs once every drop tween has finished; the copies are destroyed before the real grid
		// is reloaded and shown, so the two sets never appear together.
		tweenFlow.setOnCompleteHandler((x) => 
		{
			foreach (Symbol symbol in newSymbols)
			{
				this.reelSystem.DestroySymbol(symbol.gameObject);
			}
			
			this.reelSystem.loadSymbols(this.lastSpinningResult.resultSet.actualSymbolsArray);
			
			this.symbolStripFinishAnimate();

			this.InitializeVisibleSymbols();
			
			this.finishAnimation();
		});
		
		tweenFlow.play();
	}

	private void CollapseNewSpinsInto(ISpinResult previousCascadingSpinResult, ISpinResult newNonLoadedSpinResult)
	{
		// Get all winning symbols
		List<Symbol> winningSymbols = new List<Symbol>();
		// Winning positions come from the previous result's line wins and are resolved to the
		// symbols now on the grid; a symbol on several lines is kept only once.
		foreach (LineWinData lineWinData in previousCascadingSpinResult.lineWinsList)
		{
			foreach (Vector2 position in lineWinData.winningSymbols)
			{
				Symbol winningSymbol = this.reelSystem.getSymbol((int)position.x, (int)position.y);
				if (!winningSymbols.Contains(winningSymbol))
				{
					winningSymbols.Add(winningSymbol);
				}
			}
		}
										
		// Do Tween
		GoTweenFlow tweenFlow = new GoTweenFlow();

		List <Symbol> newSymbols = new List<Symbol>();
		
		// For each reel
		int[] numberOfSymbolsCollapsed = new int[this.reelSystem.reelsList.Count];
		
		// For Each Reel, Start at the Bottom
		for (int reelIndex = 0; reelIndex < this.reelSystem.reelsList.Count; reelIndex++)
		{
			Reel reel = this.reelSystem.reelsList[reelIndex];
				
			for (int positionIndex = 0; positionIndex < reel.symbolList.Count; positionIndex++)
			{
				Symbol symbol = reel.symbolList[positionIndex];
				// does this symbol need to collapse?
				if (!winningSymbols.Contains(symbol))
				{
					// Counts winners from this index to the end of the reel. This symbol is not a
					// winner, so the count is the number of winners below it, which is how many
					// spacings it must fall.
					int numberOfWinningSymbolsBelowThisSymbol = 0;
						
					// check this symbol and those below it, and see if the total number of winning ones is greater than zero
					for (int moveablePositionIndex = positionIndex; moveablePositionIndex < reel.symbolList.Count; moveablePositionIndex++)
					{
						Symbol symbolBelow = reel.symbolList[moveablePositionIndex];
						if (winningSymbols.Contains(symbolBelow))
						{
							numberOfWinningSymbolsBelowThisSymbol++;
						}
					}
						
					// Survivors with no winner below them stay in place and visible; each of the
					// others is hidden and replaced by a moving copy.
					if (0 < numberOfWinningSymbolsBelowThisSymbol)
					{
						// yOrder is always 1, so every collapse tween starts together 0.2 s into
						// the flow.
						int yOrder = 1;
					
						Symbol newSymbol = this.reelSystem.InstantiateSymbol(this.machineTag);
						
						List<string> spriteNames = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbol.symbolIndex);
						
						newSymbol.setSymbol(symbol.symbolIndex, spriteNames, this.machineSettings.HEIGHT_CONFIGURATION);

						newSymbol.transform.position = symbol.transform.position;

						newSymbols.Add(newSymbol);
							
						// Determine the physics, away from Actual prefab						
						float distance = -1 * ((numberOfWinningSymbolsBelowThisSymbol)  * reel.yDistanceBetweenSymbols);
						
						tweenFlow.insert(yOrder * STARTING_SYMBOL_DELAY, this.tweenSymbolDown(newSymbol, distance, this.play_bloop_sound));
							
						//disapear symbol
						symbol.gameObject.SetActive(false);
					}
						
				}
				else
				{
					// Each winner gets a throttled sound, a smoke puff at its position and a
					// per-reel count that sets how many replacements drop.
					this.playCollapseSound();
					
					GameObject smokePuff = ResourceManager.sharedManager.LoadPrefab("smokePuff", this.machineTag);
						
					GameObject smokeInstance = (GameObject)GameObject.Instantiate(smokePuff);
						
					smokeInstance.transform.position = symbol.transform.position;
						
					numberOfSymbolsCollapsed[reelIndex] += 1;
				}
			}
		}
		
		// Currently Calls on reelIndex
		for (int reelIndex = 0; reelIndex < this.reelSystem.reelsList.Count; reelIndex++)
		{
			Reel reel = this.reelSystem.reelsList[reelIndex];
				
			// Replacement i takes the new result's symbol at row i of this reel. With two winners
			// removed, symbol 0 starts two spacings above symbolList[0] and symbol 1 one spacing
			// above; both fall two spacings and land on rows 0 and 1.
			int numberToDrop = numberOfSymbolsCollapsed[reelIndex];
			
			// Only do if detroy happened
			if (0 < numberToDrop)
			{
				// add the replacements, and animate their droppage
				// i is the order back down to 1
				for (int i = 0; i < numberToDrop; i++)
				{
					// begin filling bottom
					int symbolIndex = newNonLoadedSpinResult.resultSet.actualSymbols[reelIndex][i];
						
					int yOrder = 1;
				
					Symbol newSymbol = this.reelSystem.InstantiateSymbol(this.machineTag);
					
					List<string> spriteNames = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames((OddsData.SYMBOLS)symbolIndex);

					newSymbol.setSymbol(symbolIndex, spriteNames, this.machineSettings.HEIGHT_CONFIGURATION);


					Vector3 startPosition = reel.symbolList[0].transform.position;
						
					newSymbol.transform.position = startPosition + new Vector3(0, reel.yDistanceBetweenSymbols * (numberToDrop - i), 0);
						
					newSymbols.Add(newSymbol);
						
					float distanceMove = -1 * (numberToDrop  * reel.yDistanceBetweenSymbols);

					tweenFlow.insert(yOrder * STARTING_SYMBOL_DELAY, this.tweenSymbolDown(newSymbol, distanceMove, this.play_bloop_sound));
				}
			}
		}
			
		// Winners are hidden only after their positions have been used for the smoke puffs and the
		// counts.
		foreach (Symbol symbolOnGrid in winningSymbols)
		{
			symbolOnGrid.gameObject.SetActive(false);
		}
					
		tweenFlow.setOnCompleteHandler((x) => 
		{
			// By now animateSpin has set lastSpinningResult to the new result, so the grid settles
			// on the new symbols.
			this.reelSystem.loadSymbols(this.lastSpinningResult.resultSet.actualSymbolsArray);
			
					
			this.symbolStripFinishAnimate();
					
			this.InitializeVisibleSymbols();
			
			foreach (Symbol symbol in newSymbols)
			{
				this.reelSystem.DestroySymbol(symbol.gameObject);
			}
			
			newSymbols.Clear();		

			this.finishAnimation();
		});
				
		tweenFlow.play();
	}

	private void playCollapseSound()
	{
		// The sound plays only if more than 0.1 s has passed since the last one; calls within that
		// window are dropped, not queued.
		float timeDelta = Time.time - this._collapseSoundLastFrameTime;
		
		if (timeDelta > COLLAPSE_SOUND_DELAY)
		{
			this._collapseSoundLastFrameTime = Time.time;
			
			AudioClip sound = ResourceManager.sharedManager.LoadSound("collapse_sound", this.machineTag);
			
			SoundManager.sharedManager().playEffectAndDestroy(sound);
		}
	}
	
	/// <summary>
	/// Passed as the completion action of each drop tween, so it runs as symbols land and is
	/// throttled the same way.
	/// </summary>
	private void play_bloop_sound()	
	{
		float timeDelta = Time.time - this._bloopSoundLastFrameTime;
		
		if (timeDelta > SOUND_DELAY)
		{
			this._bloopSoundLastFrameTime = Time.time;
			
			AudioClip bloopSound = ResourceManager.sharedManager.LoadSound("cascade_hit", this.machineTag);
			
			SoundManager.sharedManager().playEffectAndDestroy(bloopSound);
		}
	}
		
	private void InitializeInvisibleSymbolsForCascadeDrop()
	{
		foreach (Reel reel in this.reelSystem.reelsList)
		{
			foreach (Symbol symbol in reel.symbolList)
			{
				symbol.gameObject.SetActive(false);
			}
		}
	}

	private void InitializeVisibleSymbols()
	{
		foreach (Reel reel in this.reelSystem.reelsList)
		{
			foreach (Symbol symbol in reel.symbolList)
			{
				symbol.gameObject.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Called with zero for every reel, both after symbols are loaded for a fresh drop and again
	/// when a flow completes.
	/// </summary>
	private void symbolStripFinishAnimate()
	{
		for (int reelIndex = 0; reelIndex < this.reelSystem.reelsList.Count; reelIndex++)
		{
			int numberNeeded = 0;
			
			this.reelSystem.populateStrip(reelIndex, numberNeeded);
		}
	}

	public void StopReelAnimation(int reelIndex, int currentFirstVisibleSymbolOnReel)
	{
		// we don't have this functionality
	}

	/// <summary>
	/// Always false, and StopReelAnimation does nothing, so a cascade cannot be stopped reel by
	/// reel.
	/// </summary>
	public bool CanStopReelAnimation(int reelIndex)
	{
		// we don't have this functionality
		return false;
	}

	public bool IsAnimatingSpin()
	{
		return this._isAnimatingReels;
	}

	/// <summary>
	/// Moves the symbol's local position relative to where it is, at a constant 1000 units per
	/// second: a 450-unit fall takes 0.45 s. The final ease is SineIn.
	/// </summary>
	private GoTween tweenSymbolDown (Symbol toTween, float distanceToMove, Action tweenCompletionHandler) 
	{
		GoTweenConfig config = new GoTweenConfig(); 
		config.setEaseType(GoEaseType.ExpoIn); 
		PositionTweenProperty positionTweenProperty = new PositionTweenProperty(new Vector3(0, distanceToMove, 0), true, true);
		config.addTweenProperty (positionTweenProperty);
		config.setEaseType(GoEaseType.SineIn);
			
		const float SPEED = 1000.0f;
			
		float duration = Mathf.Abs(distanceToMove) / SPEED;
			
		return new GoTween(toTween.gameObject.transform, duration, config, (x) =>
		{
			tweenCompletionHandler();
		});
	}

	/// <summary>
	/// Overload for tweens that need no completion action.
	/// </summary>
	private GoTween tweenSymbolDown(Symbol toTween, float distanceToMove)
	{
		return this.tweenSymbolDown(toTween, distanceToMove, () => { });
	}
}	
