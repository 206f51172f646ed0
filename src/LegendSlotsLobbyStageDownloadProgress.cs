/*
 * Drives a download indicator made of a text sprite and a clipped progress sprite, both hidden at
 * Start. StartDownloadSequence shows them, resets the bar to empty and starts an endless pulse on
 * the text. SetProgress then fills the bar. FinishDownloadSequence hides both and kills the tweens
 * on the text transform, which is what ends the pulse.
 */
using UnityEngine;

public class LegendSlotsLobbyStageDownloadProgress : MonoBehaviour
{
    public tk2dSprite _downloadingTextSprite;
    public tk2dClippedSprite _downloadProgressSprite;

    private enum ScaleDirection
    {
        Expand = 0,
        Contract
    }

    private void Start()
    {
        this.SetVisibility(false);
    }

    private void Update() { }

    /// <summary>
    /// Each one-second sine tween scales the text to 1.05 (Expand) or back to 1.0 (Contract). Its
    /// completion callback starts the opposite direction, so the pulse repeats until the text
    /// transform's tweens are killed.
    /// </summary>
    private void RunTextScaleAnimation(ScaleDirection direction)
    {
        float endScale = (direction == ScaleDirection.Expand) ? 1.05f : 1.0f;
        var config = new GoTweenConfig();
        var prop = new ScaleTweenProperty(new Vector3(endScale, endScale, 1.0f), false);
        config.addTweenProperty(prop);
        config.setEaseType(GoEaseType.SineInOut);
        var tween = new GoTween(_downloadingTextSprite.transform, 1.0f, config,
            (a) =>
            {
                ScaleDirection newDirection = (direction == ScaleDirection.Expand) ?
                    ScaleDirection.Contract :
                    ScaleDirection.Expand;
                this.RunTextScaleAnimation(newDirection);
            });
        Go.addTween(tween);
    }

    private void SetVisibility(bool show)
    {
        _downloadingTextSprite.gameObject.SetActive(show);
        _downloadProgressSprite.gameObject.SetActive(show);
    }

    public void StartDownloadSequence()
    {
        this.SetVisibility(true);
        this.SetProgress(0.0f);
        this.RunTextScaleAnimation(ScaleDirection.Expand);
    }

    public void FinishDownloadSequence()
    {
        this.SetVisibility(false);
        Go.killAllTweensWithTarget(_downloadingTextSprite.transform);
    }

    public void SetProgress(float progress)
    {
        // Clamping first means 1.7 shows as a full bar (height 1) and -0.2 as empty; only the clip
        // rect's height changes.
        float clampedProgress = Mathf.Clamp(progress, 0.0f, 1.0f);
        Rect clippedProgress = _downloadProgressSprite.ClipRect;
        clippedProgress.height = clampedProgress;
        _downloadProgressSprite.ClipRect = clippedProgress;
    }
}
