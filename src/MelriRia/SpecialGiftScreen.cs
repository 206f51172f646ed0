/*
 * Empty component that only requires a Screen on the same GameObject.
 */
using UnityEngine;


namespace MelriRia {
	[RequireComponent(typeof(Screen))]
	public class SpecialGiftScreen : MonoBehaviour {
	}
}
