/*
 * Unity component that builds a machine's reel system, line animator, spin animator and spin
 * director, then re-exposes the director's callbacks as its own events. Commands such as spin,
 * pause, continue and stopping one reel are passed on to the director. It must be made through
 * Create so that Construct wires everything. When a spin ends it asks onNextSpinRequest for a
 * queued result and chains that spin; otherwise it raises onSpinEnd. It also stores each reel's
 * top visibility line to find the first visible strip symbol, and it places the scatter torch
 * effects.
 */
using UnityEngine;
using MelriRia;
using System;

/// <summary>
/// Main class that is onlt responsible for the animations, has nothing to do with PaytableData
/// </summary>
public class MachineView : MonoBehaviour 
{
    public delegate void OnDisplayResult(ISpinResult spinResult);
    public event OnDisplayResult onDisplayResult;
    public delegate void winCallback(IWin win);
    public event winCallback onWin;
	public delegate void spinEndCallback();
    public event spinEndCallback onSpinEnd;
    public event spinEndCallback onSpinStart;
    public delegate void spinStartCallback();
    public delegate ISpinResult OnNextSpinRequest();
    /// <summary>
    /// A plain delegate rather than an event; animationEnd calls it after each spin and treats a
    /// null return as "nothing queued".
    /// </summary>
    public OnNextSpinRequest onNextSpinRequest;
    public delegate void OnStopSpinAvailable();
    public event OnStopSpinAvailable onStopSpinAvailable;
    public delegate void OnSpinAnimationEnd();
    public event OnSpinAnimationEnd onSpinAnimationEnd;
    public System.Action onPauseSpot;

    /// <summary>
    /// One point per column, on the top edge of that reel's first result symbol; filled once at the
    /// end of Construct.
    /// </summary>
    Vector3[] symbolVisibilityStartingPoint;
    ISpinAnimator spinAnimator;
    LineAnimator lineAnimator; 
    SpinDirector spinDirector;
    ReelSystem reelSystem;
    float currentDelay;
    MachineTableDimensions machineTableDimensions;
    MachineSettings machineSettings;

    public GameObject ScatterTorchRight;
    public GameObject ScatterTorchLeft;

    /// <summary>
    /// Factory that makes the GameObject, adds this component and runs Construct on it.
    /// </summary>
    public static MachineView Create(MachineSettings machineSettings)
    {
        GameObject gameObject = new GameObject("MachineView");
        MachineView machineView = gameObject.AddComponent<MachineView>();
        machineView.Construct(machineSettings);
        return machineView;
    }

    void Construct(MachineSettings machineSettings)
    {
        this.machineSettings = machineSettings;
        // Generate Reel System
        GameObject reelSystemObject = new GameObject("ReelSystem");
        // The reel system is built first because the line animator, spin animator and director all
        // take it.
        this.reelSystem = (ReelSystem)reelSystemObject.AddComponent(typeof(ReelSystem));  
        reelSystem.Construct(machineSettings);
        reelSystem.transform.parent = this.transform;

        // Generate Line animator
        lineAnimator = new LineAnimator(reelSystem, machineSettings);

        // Generate Spin Animator
        if(machineSettings.MACHINE_TYPE == default(MachineType) || machineSettings.MACHINE_TYPE == MachineType.CLASSIC)
        {
            spinAnimator = new SpinAnimator(reelSystem, machineSettings);
            GameObject spinDirectorObject = new GameObject("SpinDirector");
            this.spinDirector = (SpinDirector)spinDirectorObject.AddComponent(typeof(SpinDirector));  
            spinDirector.Construct(spinAnimator, lineAnimator, reelSystem, machineSettings);
            spinDirector.transform.parent = this.transform;
        }
        else if(machineSettings.MACHINE_TYPE == MachineType.CASCADE)
        {
            spinAnimator = new CascadingSpinAnimator(reelSystem, machineSettings);
            GameObject spinDirectorObject = new GameObject("CascadingSpinDirector");
            this.spinDirector = (CascadingSpinDirector)spinDirectorObject.AddComponent(typeof(CascadingSpinDirector));  
            spinDirector.Construct(spinAnimator, lineAnimator, reelSystem, machineSettings);  
            spinDirector.transform.parent = this.transform;
        }
            
        // Two animationEnd overloads exist: onSpinEnd binds the one taking an ISpinResult, which
        // chains spins, and spinAnimationEnd binds the parameterless one.
        spinDirector.onSpinEnd += animationEnd;
        spinDirector.onSpinStart += animationStart;
        spinDirector.displaySpinResultCallBack += this.onDisplaySpinResult;
        spinDirector.onWinCallBack += this.OnWin;
        spinDirector.onStopSpinCanBePerformedEvent += OnStopSpinAvailableToPerform;
        spinDirector.spinAnimationEnd += animationEnd;
        spinDirector.onPauseSpotEnter += onPauseSpotEnter;

        this.machineTableDimensions = machineSettings.GetMachineTableDimensions();
        // Sized by the column count; the reels must already exist when
        // setSymbolVisibilityStartingPoint reads their first symbols.
        symbolVisibilityStartingPoint = new Vector3[machineTableDimensions.numOfColumns];

        setSymbolVisibilityStartingPoint();
    }

    /// <summary>
    /// Returns early when scatter torches are off in the settings. Both torches are created on
    /// first use, and later calls only switch particle emission in all of their child systems.
    /// </summary>
    public void setScatterEffect(bool onOff)
    {
        if (!machineSettings.SpecialEffects.scatterTorches)
        {
            return;    
        }

       MachineTableDimensions tableDimensions = machineSettings.GetMachineTableDimensions();

       if (ScatterTorchLeft == null)       
       {
            ScatterTorchLeft = (GameObject) UnityEngine.GameObject.Instantiate((GameObject)Resources.Load("Prefabs/Effect/SparkelsOnScatter"));
            // Left torch sits at the lower-left corner of the first reel's bottom-row symbol: its
            // centre minus half its untrimmed width and height.
            Symbol s = getReelSystem().reelsList[0].symbolList[tableDimensions.numOfRows - 1];
            ScatterTorchLeft.gameObject.transform.position = new Vector3(s.gameObject.transform.position.x - s.sprite.GetUntrimmedBounds().extents.x, s.gameObject.transform.position.y - s.sprite.GetUntrimmedBounds().extents.y, s.gameObject.transform.position.z); 
            ScatterTorchLeft.transform.parent = this.transform; 
      }

      if (ScatterTorchRight == null)
      {
            ScatterTorchRight = (GameObject)UnityEngine.GameObject.Instantiate((GameObject)Resources.Load("Prefabs/Effect/SparkelsOnScatter"));
            // Right torch uses the last reel's bottom-row symbol, offset by half its width to the
            // right.
            Symbol s = getReelSystem().reelsList[tableDimensions.numOfColumns - 1].symbolList[tableDimensions.numOfRows - 1];
            ScatterTorchRight.gameObject.transform.position = new Vector3(s.gameObject.transform.position.x + s.sprite.GetUntrimmedBounds().extents.x, s.gameObject.transform.position.y - s.sprite.GetUntrimmedBounds().extents.y, s.gameObject.transform.position.z); 
            ScatterTorchRight.transform.parent = this.transform; 
        }

        if (onOff)
        {
            foreach (ParticleSystem ps in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>())
            {
                ps.enableEmission = true;
            }
            foreach (ParticleSystem ps in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>())
            {
                ps.enableEmission = true;
            }
        }
        else
        {
            foreach (ParticleSystem ps in ScatterTorchLeft.GetComponentsInChildren<ParticleSystem>())
            {
                ps.enableEmission = false;
            }
            foreach (ParticleSystem ps in ScatterTorchRight.GetComponentsInChildren<ParticleSystem>())
            {
                ps.enableEmission = false;
            }
        }
    }

    /// <summary>
    /// The top edge is the symbol's y plus half the sprite height: y 2 with extent 0.5 gives 2.5.
    /// </summary>
    void setSymbolVisibilityStartingPoint()
    {
        MachineTableDimensions machineTableDimensions = machineSettings.GetMachineTableDimensions();
        for(int i=0; i < machineTableDimensions.numOfColumns; i++)
        {
            Symbol firstSymbolInReel = reelSystem.reelsList[i].symbolList[0];
            Bounds symbolSpriteBounds = firstSymbolInReel.sprite.renderer.bounds;
            symbolVisibilityStartingPoint[i] = new Vector3(firstSymbolInReel.transform.position.x, firstSymbolInReel.transform.position.y + symbolSpriteBounds.extents.y, firstSymbolInReel.transform.position.z);
        }    
    }

	void onPauseSpotEnter()
	{
		onPauseSpot();
	}

    private void OnWin(IWin win)
    {
        onWin(win);
    }

    private void onDisplaySpinResult(ISpinResult spinResult)
    {
        onDisplayResult(spinResult);
    }

    public void setIsAutoSpinOn(bool isAutoSpinOn)
    {
        spinDirector.setIsAutoSpinOn(isAutoSpinOn);
    }

    public ReelSystem getReelSystem()
    {
        return this.reelSystem;
    }

	private void animationEnd(ISpinResult spinResult)
	{
		// Pulls the next queued result; a non-null one starts another spin that waits for the line
		// display, so onSpinEnd fires only after the last queued spin.
		ISpinResult pendingSpinResult = onNextSpinRequest();
		
		if(null != pendingSpinResult)
		{
            show(pendingSpinResult, DirectorDisplayBehaviour.WAIT_FOR_LINE_DISPLAY);
        }
		else
		{
			onSpinEnd();
		}
	}

	private void animationStart(ISpinResult spinResult)
	{
		onSpinStart();
	}

    /// <summary>
    /// Parameterless overload, raised only when a listener is attached.
    /// </summary>
    private void animationEnd()
    {
       if(onSpinAnimationEnd != null)
       { 
           onSpinAnimationEnd();
       }
    }

    public bool isPaused()
    {
        return spinDirector.isPaused();
    }

    void OnStopSpinAvailableToPerform()
    {
        if(onStopSpinAvailable != null)
        {
            onStopSpinAvailable();
        }
    }

    public void Pause()
    {
        spinDirector.Pause();
    }

    public void Continue()
    {
        spinDirector.Continue();  
    }
    
    public void showSymbols(SymbolsArray symbolsToShow)
    {
        reelSystem.showSymbols(symbolsToShow);
    }

    public void show(ISpinResult spinResult, DirectorDisplayBehaviour displayBehaviour)
    {
       spinDirector.startSpin(spinResult, displayBehaviour);
    }

    /// <summary>
    /// Acts only while the director reports the reel moving, and passes the index of the first
    /// strip symbol currently visible.
    /// </summary>
    public void StopReelMovement(int reelIndex)
    {
        if(spinDirector.IsCurrentReelMoving(reelIndex))
        {
            spinDirector.StopReelMovement(reelIndex, CurrentFirstVisibileSymbolOnReel(reelIndex));
        }
        else
        {
            return;
        }
    }

    public bool IsSpinAnimationInProgress()
    {
        return spinDirector.canStopAnimationInProgress();
    }

	public bool IsDisplayingLineResults()
	{
		return spinDirector.IsDisplayingLines();
	}

    public bool IsDisplayingWinResults()
    {
        return spinDirector.IsDisplayingWins();
    }

    /// <summary>
    /// Plain spins use NORMAL display behaviour, while chained spins from animationEnd use
    /// WAIT_FOR_LINE_DISPLAY.
    /// </summary>
    public void show(ISpinResult spinResult)
    {
        show(spinResult, DirectorDisplayBehaviour.NORMAL);
    }

    void Update () 
    {
    }
 
    /// <summary>
    /// Scans the strip from index 0 and returns the first symbol whose bottom edge lies below the
    /// reel's visibility line, or -1 if none does. With the line at 2.5, a symbol at y 3.2 with
    /// extent 0.5 has its bottom at 2.7 and is passed over; one at y 2.8 has its bottom at 2.3 and
    /// its index is returned.
    /// </summary>
    public int CurrentFirstVisibileSymbolOnReel(int reelIndex)
    {
        Reel reel = reelSystem.reelsList[reelIndex];

        for(int i=0; i< reel.stripList.Count; i++)
        {
            Symbol symbol = reel.stripList[i];
            float symbolYExtremity = symbol.sprite.transform.position.y - symbol.sprite.renderer.bounds.extents.y;
            float symbolVisibilityStartingPointYExtremity = symbolVisibilityStartingPoint[reelIndex].y;

            if(symbolYExtremity < symbolVisibilityStartingPointYExtremity)
            {
               return i;
            }
        }
      return -1;
    }
}
