/*
 * A debug panel that lets four toggle buttons set flags on a debug spin service, and lets three
 * buttons edit the player's balance and score directly. A skip-bonus button hands control back to
 * the caller through a callback. Create loads and instantiates the prefab, then Construct stores
 * the service, player and callback. Start later wires the UI events to handlers that use those
 * fields, so Construct must have run before any button is pressed. The skip-bonus button starts
 * hidden until SkipBonusButtonState(true) is called.
 */
using UnityEngine;
using System;

public class DebugMenu : MonoBehaviour
{
    public tk2dUIToggleButton scatterToggle;
    public tk2dUIToggleButton bonusToggle;
    public tk2dUIToggleButton wildToggle;
    public tk2dUIToggleButton jackpotToggle;

    public tk2dUIItem moreCoinsBtn;
    public tk2dUIItem levelUpBtn;
    public tk2dUIItem loseCoinsBtn;
    public tk2dUIItem skipBonus;

    #region Private Variables

    private IDebugSpinService debugSpinService;
    private MelriRia.Player player;
    private Action OnBonusSkip;

    #endregion Private Variables

    /// <summary>
    /// Construct hides this button, so it stays hidden until this is called with true.
    /// </summary>
    public void SkipBonusButtonState(bool isActive)
    {
        skipBonus.gameObject.SetActive(isActive);
    }

    void Start()
    {
        scatterToggle.OnToggle += onScatterToggle;
        bonusToggle.OnToggle += onBonusToggle;
        wildToggle.OnToggle += onWildtoggle;
        jackpotToggle.OnToggle += onJackpotToggle;

        levelUpBtn.OnDown += onLevelUpPress;
        moreCoinsBtn.OnDown += onMoreCoinsPress;
        loseCoinsBtn.OnDown += onLoseCoinsPress;
        // Skip-bonus fires on release (OnUp), while the coin and level buttons fire on press
        // (OnDown).
        skipBonus.OnUp += onSkipBonusPressed;
    }

    private void onSkipBonusPressed()
    {
        // The callback is whatever Construct received, so it may be null and is checked first.
        if (OnBonusSkip != null)
        {
            OnBonusSkip();
        }
    }

    private void onMoreCoinsPress()
    {
        // A fixed grant of 100000, whatever the current balance.
        player.addBalance(100000);
    }

    private void onLoseCoinsPress()
    {
        long currentBalance = player.getBalance();
        // Removes a tenth of the balance, rounded toward zero by the cast: a balance of 1000 loses
        // 100. The product is computed in float, so very large balances lose precision.
        player.addBalance((long)(-0.1f * currentBalance));
    }

    private void onLevelUpPress()
    {
        // The threshold comes from the player's current level.
        double scoreForLevelUp = MelriRia.LevelComponent.getLevelUpNeededScore(player.getLevel());
        // Adds only the gap, so the score lands exactly on the threshold, truncated to int: a
        // threshold of 5000 with a score of 3200 adds 1800.
        long scoreToAdd = (int)scoreForLevelUp - player.getScore();
        player.addScore(scoreToAdd);
    }

    private void onJackpotToggle(tk2dUIToggleButton obj)
    {
        // Each toggle forwards its current on/off state to the matching debug flag; the flag holds
        // until toggled again.
        debugSpinService.setJackpotDebug(obj.IsOn);
    }

    private void onWildtoggle(tk2dUIToggleButton obj)
    {
        debugSpinService.setWildDebug(obj.IsOn);
    }

    private void onBonusToggle(tk2dUIToggleButton obj)
    {
        debugSpinService.setBonusDebug(obj.IsOn);
    }

    private void onScatterToggle(tk2dUIToggleButton obj)
    {
        debugSpinService.setScatterDebug(obj.IsOn);
    }

    public DebugMenu Construct(IDebugSpinService spinService, MelriRia.Player player, Action BonusSkip)
    {
        // Keeps x and y. Sets z to one unit beyond the main camera's near clip distance, measured
        // from the camera's z: a camera at -10 with near 0.3 gives z = -8.7.
        skipBonus.gameObject.transform.position = new Vector3(skipBonus.gameObject.transform.position.x, skipBonus.gameObject.transform.position.y, Camera.main.transform.position.z + Camera.main.nearClipPlane + 1f);
        this.debugSpinService = spinService;
        this.player = player;
        this.OnBonusSkip = BonusSkip;
        // The button starts hidden on every construction.
        this.SkipBonusButtonState(false);
        return this;
    }

    public static DebugMenu Create(IDebugSpinService spinService, MelriRia.Player player, Action BonusSkip, string resourceRequestTag)
    {
        // Loads the "DebugMenu" prefab under the caller's resource tag. The instantiated copy must
        // carry a DebugMenu component, which is then constructed and returned.
        GameObject loadedPrefab = ResourceManager.sharedManager.LoadPrefab("DebugMenu", resourceRequestTag);
        GameObject panel = (GameObject)GameObject.Instantiate(loadedPrefab);
        DebugMenu menu = panel.GetComponent<DebugMenu>();
        return menu.Construct(spinService, player, BonusSkip);
    }
}
