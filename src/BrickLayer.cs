/*
 * Groups the Brick children of this object into one layer. A click on any brick disables its
 * siblings, remembers it as selected and reports the layer through onBrickSelect. Display and
 * Disappear act on that selected brick, so they need a selection first, while Enable, Disable and
 * ShowEnabled apply to every brick.
 */
using UnityEngine;
using System;

public class BrickLayer : MonoBehaviour
{
    private Brick[] bricks;
    public System.Action<BrickLayer> onBrickSelect;

    private Brick selectedBrick;

	void Awake()
    {
        bricks = GetComponentsInChildren<Brick>();

        foreach (Brick brick in bricks)
        {
            brick.onBrickSelect += OnBrickSelect;
        }
    }

    void OnBrickSelect(Brick selectedBrick)
    {
        foreach (Brick brick in bricks)
        {
            // The clicked brick stays enabled here; PyramidBonus disables the whole layer
            // afterwards.
            if (brick != selectedBrick)
            {
                brick.Disable();
            }
        }

        this.selectedBrick = selectedBrick;

        onBrickSelect(this);
    }

    public void Display(int win, bool end)
    {
        selectedBrick.Display(win, end);
    }
    
    public void Disappear()
    {
        selectedBrick.Disappear();
    }

    public void Enable()
    {
        foreach (Brick brick in bricks)
        {
            brick.Enable();
        }
    }

    public void Disable()
    {
        foreach (Brick brick in bricks)
        {
            brick.Disable();
        }
    }

    public void ShowEnabled(bool isEnabled)
    {
        foreach (Brick brick in bricks)
        {
            brick.ShowEnabled(isEnabled);
        }
    }
	
	void Update()
    {
	
	}
}
