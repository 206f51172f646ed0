using UnityEngine;

/* Symbol animation provider */
public class SymbolAnimator : MonoBehaviour {
	const float stickyWildRotateDuration = 2f;
	const float stickyWildRotateAngles = 360f;
	const float stickyWildPulseDuration = 0.5f;

	/* Static. Rotate symbol effect */
	public static void StickyWildEffect(GameObject sym) {
		// Existing tweens on the transform are killed first so a new effect never stacks with a
		// running rotation or shake.
		Go.killAllTweensWithTarget (sym.transform);
		
		//-- build a short GoTween using a TweenConfig with a rotation property
		GoTweenConfig config = new GoTweenConfig()
			.setEaseType(GoEaseType.Punch)
			.addTweenProperty( new EulerAnglesTweenProperty( new Vector3( 0f, stickyWildRotateAngles, 0f  ) ) );
		
		// Uses the pulse duration; stickyWildRotateDuration is not read here.
		var tween = new GoTween( sym.transform, stickyWildPulseDuration, config, (AbstractGoTween completedTween) => {
		
		} );
		Go.addTween( tween );
	}

	/* Static. Shake symbol effect during spin */
	public static void StickyWildSpinEffect(GameObject sym) {
		Go.killAllTweensWithTarget (sym.transform);
		
		//-- build a short GoTween using a TweenConfig with a shake property
		GoTweenConfig config = new GoTweenConfig()
			.setEaseType(GoEaseType.Punch)
			.addTweenProperty( new ShakeTweenProperty( new Vector3( 2f, 2f, 0f  ), GoShakeType.Position ) );
		
		// Punch ease on a position shake returns the symbol to its start once the tween ends.
		var tween = new GoTween( sym.transform, stickyWildPulseDuration, config, (AbstractGoTween completedTween) => {
		
		} );
		Go.addTween( tween );
	}
	
	/* Static. Apply light effect to specified sym */
	public static GameObject AddStickyWildLightEffect(GameObject sym, string resourceRequestTag) {
		// The effect is parented to the symbol so it moves with it and is hidden when the pooled
		// symbol is deactivated.
		var stickyWildLightEffect = ResourceManager.sharedManager.LoadPrefab ("StickyWildEffect", resourceRequestTag);
		
		GameObject lightEffectInstance = (GameObject) GameObject.Instantiate (stickyWildLightEffect);
		
		lightEffectInstance.transform.parent = sym.transform;
		lightEffectInstance.transform.position = sym.transform.position;

		return lightEffectInstance;
	}

	/* Static. Stops all effect (shake/rotation) */
	public static void StopEffects(GameObject sym) {
		Go.killAllTweensWithTarget (sym.transform);
	}
}
