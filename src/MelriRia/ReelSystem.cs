/*
 * Owns the machine's reels and the symbol pool they share, and builds the extra symbols each reel
 * scrolls through during a spin. Construct must run first. It gathers every Reel in the scene,
 * sizes one SymbolsPool for all of them and sorts the reels by reelNumber. loadSymbols or
 * showSymbols stores a spin result. populateAllStrips then fills each reel's stripList with pooled
 * symbols above its current ones, with populateLogicStrip choosing the filler identifiers, and
 * hands each column's results to its reel. The resets and queries below just forward to each Reel.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace MelriRia
{
	public class ReelSystem : MonoBehaviour
	{
		public static readonly int symbolsGeneratedPerFrame = 1; 
		public int numberOfReels {
			get {
				return this.reelsList.Count;
			}
		}
		/// <summary>
		/// Reads reel 0 only, so it needs at least one reel and assumes every reel uses the same
		/// symbol size.
		/// </summary>
		public float symbolWidth {
			get {
				return this.reelsList[0].getSymbolWidth();
			}
		}
		public int getPopulatedSymbolsForReel(int reelNumber) {
			return this.reelsList[reelNumber].getNumberOfPopulatedSymbols();
		}
		public float symbolHeight {
			get {
				return this.reelsList[0].getSymbolHeight();
			}
		}
		/// <summary>
		/// Counts symbolList, the reel's resting symbols, not the longer stripList built for a
		/// spin.
		/// </summary>
		public int getNumOfSymbolsInReel(int reelIndex) {
			return this.reelsList[reelIndex].symbolList.Count;
		}
		private MachineTableDimensions machineTableDimension;
		public List<Reel> reelsList = new List<Reel>();
		private MachineType machineType;
		private bool hasJackpot;
		private string machineTag;
		private SymbolsPool symbolPool;
		private List<int> symbolOdds;
		private SymbolsArray resultsSymbols;
		private MachineSettings machineSettings;
		private HeightConfiguration heightConfiguration;
		
		
		
		public void Construct(MachineSettings machineSettings) {
			this.heightConfiguration = machineSettings.HEIGHT_CONFIGURATION;
			this.machineType = machineSettings.MACHINE_TYPE;
			this.machineTag = machineSettings.MACHINE_TAG;
			this.machineTableDimension = machineSettings.GetMachineTableDimensions();
			this.hasJackpot = machineSettings.JACKPOT_CONFIGURATION.hasJackpot;
			this.symbolOdds = machineSettings.SYMBOL_ODDS_LIST;;
			this.machineSettings = machineSettings;
			// FindObjectsOfType returns reels in no guaranteed order, hence the sort at the end.
			// The loop below indexes the first numOfColumns of them, so at least that many reels
			// must exist.
			Reel[] reelsInScene = (Reel[])FindObjectsOfType(typeof(Reel));
			int amountOfSymbolsToBeInstantiatedTotal = 0;
			for (int reelNumber = 0; reelNumber < machineTableDimension.numOfColumns; reelNumber++) {
				int numberOfAdditionalSymbolsInHeight = reelsInScene[reelNumber].getNumberOfPopulatedSymbols();
				// Pool size is rows plus each reel's extra populated count, e.g. 5 reels with 3
				// rows and 20 extra symbols each give 5 × 23 = 115 symbols.
				amountOfSymbolsToBeInstantiatedTotal += machineTableDimension.numOfRows + numberOfAdditionalSymbolsInHeight;
			} 
			symbolPool = gameObject.AddComponent<SymbolsPool>();
			symbolPool.Construct(machineTag, amountOfSymbolsToBeInstantiatedTotal);
			foreach (Reel reel in reelsInScene) {
				reelsList.Add(reel); 
				reel.setSymbolsPool(symbolPool);
				reel.setMachineSettings(machineSettings);
			}
			machineTableDimension = machineSettings.GetMachineTableDimensions();
			
			// Sorting makes reelsList[i] the i-th column, which showSymbols, populateStrip and the
			// prior-reel lookups rely on.
			reelsList.Sort((Reel firstValue, Reel secondValue) => {
				return firstValue.reelNumber - secondValue.reelNumber;
			});
		} 
		/// <summary>
		/// Each column's reel gets that column's identifiers and the reel to its left (null for
		/// column 0).
		/// </summary>
		public void showSymbols(SymbolsArray symbolsToShow) {
			resultsSymbols = symbolsToShow;
			for (int columnIndex = 0; columnIndex < machineTableDimension.numOfColumns; columnIndex++) {
				
				Reel reel = reelsList[columnIndex];
				Reel priorReel = null;
				if (0 < columnIndex) {
					priorReel = reelsList[columnIndex - 1];
				}
				reel.loadResultSymbols(resultsSymbols.identifiers[columnIndex], priorReel);
			}
		}
		/// <summary>
		/// Only stores the result; populateStrip reads it later, so this must run before
		/// populateAllStrips.
		/// </summary>
		public void loadSymbols(SymbolsArray symbolsToLoad) {
			resultsSymbols = symbolsToLoad;
		}

		public Symbol InstantiateSymbol(string resourceRequestTag) {
			return symbolPool.InstantiateSymbol(resourceRequestTag);
		}
		public void DestroySymbol (GameObject symbolObject) {
			symbolPool.DestroySymbol(symbolObject);
		}
		/// <summary>
		/// Returns filler identifiers for one strip, numOfAddedSymbols + 1 - initial slots long (10
		/// added and 4 initial give 7). Slots just under the top first finish a tall symbol cut off
		/// at the end of results, lower slots get random whole symbols, and the top slot is chosen
		/// last.
		/// </summary>
		public string[] populateLogicStrip(int stripIndex, int numOfAddedSymbols, string[] results) {
			numOfAddedSymbols++;
			int numOfInitialSymbols = getNumOfSymbolsInReel(stripIndex);
			numOfAddedSymbols -= numOfInitialSymbols;
			string[] symbolsToReturn = new string[numOfAddedSymbols];
			
			int stripLastSymbolAmount = 1;
			string lastElement = results[numOfInitialSymbols - 1];
			int lastElementHeight = heightConfiguration.getSymbolDimensionByItemId(lastElement).height;
			
			int index;
			
			// Counts identical identifiers at the end of results; for ..., A, B, B the count is 2.
			for (index = results.Length - 2; 0 <= index;index--) {
				if(results[index] == results[index+1]) {
					stripLastSymbolAmount++;
				} else  {
					break; 
				}
			}
			int unfinishedElementsCount = 0;
			// Copies lastElement downward from the second-to-top slot until the run is a multiple
			// of its height; a run of 1 with height 3 adds 2 copies.
			for (; stripLastSymbolAmount % lastElementHeight != 0; stripLastSymbolAmount++) {
				symbolsToReturn[numOfAddedSymbols - 2 - unfinishedElementsCount] = lastElement;
				unfinishedElementsCount++;
			}
			

			
			
			int maxSymbolHeight = heightConfiguration.getMaxSymbolHeight();
			int padIndex = numOfAddedSymbols - unfinishedElementsCount - 2;
			// Fills the remaining slots from padIndex down to 0. Near the bottom only height-1
			// symbols are drawn. Otherwise the draw is capped at padIndex + 1, the slots still
			// free, and the chosen id fills as many consecutive slots as its height.
			while (0 <= padIndex) {
				SymbolDimensions dimension = null;
				if (padIndex < maxSymbolHeight) {
					dimension = Symbol.getRandomSymbolWithMaxHeight(stripIndex, 1, this.machineSettings.HEIGHT_CONFIGURATION);
				} else {
					dimension = Symbol.getRandomSymbolWithMaxHeight(stripIndex, padIndex + 1, this.machineSettings.HEIGHT_CONFIGURATION);
				}
				string symbol = dimension.itemIdentifier;
				
				for(int i = dimension.height ; 0 <= padIndex && 0 < i; padIndex--, i--) {
					symbolsToReturn[padIndex] = symbol;
				}
			}
			
			
			string lastElementToCheckHeight = null;
			int stripLastSymbolsAmount = 0;
			// Ends holding results[0] and the length of the run of equal identifiers that starts
			// at index 0.
			index = numOfInitialSymbols - 1; 
			while (0 <= index) {
				if (lastElementToCheckHeight == results[index]) {
					stripLastSymbolsAmount++;
				} else {
					stripLastSymbolsAmount = 1;
					lastElementToCheckHeight = results[index];
				}
				index--;
			}
			
			SymbolDimensions dimensionsResult = heightConfiguration.getSymbolDimensionByItemId(lastElementToCheckHeight);
			
			// A run that is a whole multiple of its symbol's height is complete, so the top slot
			// gets a random height-1 symbol; otherwise the top slot continues that symbol.
			if (stripLastSymbolsAmount % dimensionsResult.height == 0) {
				symbolsToReturn[numOfAddedSymbols - 1] = Symbol.getRandomSymbolWithMaxHeight(stripIndex, 1, this.machineSettings.HEIGHT_CONFIGURATION).itemIdentifier;
			} else {
				symbolsToReturn[numOfAddedSymbols - 1] = lastElementToCheckHeight;
			}
			return symbolsToReturn;
		}
		public void populateAllStrips () {
			for (int i = 0; i < reelsList.Count; i++) {
				populateStrip(i, getPopulatedSymbolsForReel(i)); 
			}
		}
		
		/// <summary>
		/// Raises the reel's resting symbols by numOfAddedSymbols symbol heights and places one
		/// pooled symbol at the very top and numOfAddedSymbols more below it. Needs resultsSymbols
		/// to be set by loadSymbols or showSymbols.
		/// </summary>
		public void populateStrip(int stripIndex, int numOfAddedSymbols) {
			
			Reel currentReel = reelsList[stripIndex];
			
			Reel priorReel = null;
			if (0 < stripIndex) {
				priorReel = reelsList[stripIndex - 1];
			}
			int numOfInitialSymbols = getNumOfSymbolsInReel(stripIndex);
			string[] results = resultsSymbols.identifiers[stripIndex];
			string[] identifiers;
			
			Vector3 initialTopPosition = currentReel.positionToAdd;
			float symbolHeight = currentReel.getSymbolHeight();
			//Raise the symbols to make the scrolling "mask"
			for (int i = 0; i < numOfInitialSymbols; i++) {
				currentReel.symbolList[i].gameObject.transform.position = currentReel.symbolList[i].gameObject.transform.position + new Vector3(0, symbolHeight * numOfAddedSymbols, 0);
				// The resting symbols are appended only while stripList is shorter than them, so a
				// strip that already holds them is not extended again.
				if (currentReel.stripList.Count < numOfInitialSymbols) {

					currentReel.stripList.Add(currentReel.symbolList[i]);
				}
			}
			
			if (0 != numOfAddedSymbols) {
				//Start a new sequence of symbols from the top
				identifiers = populateLogicStrip(stripIndex, numOfAddedSymbols, results);
				Symbol symbol = symbolPool.InstantiateSymbol(machineTag);
				GameObject symObj = symbol.gameObject;
				symObj.transform.position = new Vector3(initialTopPosition.x, initialTopPosition.y + (symbolHeight * (numOfAddedSymbols + numOfInitialSymbols)), initialTopPosition.z);
				symObj.transform.parent = currentReel.transform;
				SymbolDimensions topSymbolDimensions = heightConfiguration.getSymbolDimensionByItemId(identifiers[identifiers.Length - 1]);
				List<string> spriteNamesForSymbol = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(topSymbolDimensions.symbolIdentifier);
				symbol.setSymbol((int)topSymbolDimensions.symbolIdentifier, spriteNamesForSymbol, heightConfiguration);
				symbol.setSymbol(topSymbolDimensions);
				currentReel.stripList.Add(symbol);
				for (int i = 1; i <= numOfAddedSymbols; i++) {
					symbol = symbolPool.InstantiateSymbol(machineTag);
					symObj = symbol.gameObject;
					symObj.transform.position = new Vector3(initialTopPosition.x, initialTopPosition.y + (symbolHeight * (numOfAddedSymbols - i)), initialTopPosition.z);
					symObj.transform.parent = currentReel.transform;
					// Upper new symbols take filler identifiers from the top down; the lowest
					// numOfInitialSymbols copy the resting symbols. With 10 added and 4 initial, i
					// = 1..6 use identifiers[5]..[0] and i = 7..10 copy symbolList[0]..[3], at 3,
					// 2, 1 and 0 heights above positionToAdd.
					if (i + numOfInitialSymbols <= numOfAddedSymbols) {
						topSymbolDimensions = heightConfiguration.getSymbolDimensionByItemId(identifiers[numOfAddedSymbols - numOfInitialSymbols - i]);
						spriteNamesForSymbol = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(topSymbolDimensions.symbolIdentifier);
						symbol.setSymbol((int)topSymbolDimensions.symbolIdentifier, spriteNamesForSymbol, heightConfiguration);
						symbol.setSymbol(topSymbolDimensions);
					} else {
						int symIndex = i + numOfInitialSymbols - numOfAddedSymbols - 1;
						topSymbolDimensions = currentReel.symbolList[symIndex].dimensions;
						spriteNamesForSymbol = this.machineSettings.SYMBOL_SPRITES_DEFINITIONS.GetSymbolSpriteNames(topSymbolDimensions.symbolIdentifier);
						symbol.setSymbol((int)topSymbolDimensions.symbolIdentifier, spriteNamesForSymbol, heightConfiguration);
						symbol.setSymbol(topSymbolDimensions);
					}
					currentReel.stripList.Add(symbol);
				}
			}
			currentReel.loadResultSymbols(results, priorReel);
		}
		public void resetCollection () {
			for (int i = 0; i < reelsList.Count; i++) {
				reelsList[i].resetStrip();
			}
		}
		public void removeSymbolsBelowCollection () {
			for (int i = 0; i < reelsList.Count; i++) {
				reelsList[i].removeSymbolsBelowFinal();
			}
		}
		
		/// <summary>
		/// x is the column, y the index in that reel's symbolList.
		/// </summary>
		public Symbol getSymbol (int x, int y) {
			return reelsList[x].symbolList[y];
		} 
		public void StopAllReels() {
			foreach (Reel reel in this.reelsList) {
				
			}
		}
		public void ResetReelsPosition() {
			foreach (Reel reel in this.reelsList) {
				reel.resetPositions();
			}
		}
	}	
}
