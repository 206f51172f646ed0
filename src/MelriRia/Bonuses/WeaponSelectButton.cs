namespace MelriRia.Bonuses {
    using UnityEngine;

    /// <summary>
    /// Guarantees Start finds a tk2dUIItem on this object.
    /// </summary>
    [RequireComponent(typeof(tk2dUIItem))]
    public class WeaponSelectButton : MonoBehaviour {

        public WeaponTypes buttonWeapon;

        tk2dUIItem uh;

        public System.Action<WeaponTypes, GameObject> onWeaponSelect;

    void Start () {
            uh = GetComponent<tk2dUIItem>();
            uh.OnClick += onClick;
        }

        void onClick() {
            onWeaponSelect(buttonWeapon, gameObject);
        }

        /// <summary>
        /// Switches off only the tk2dUIItem; the GameObject stays active.
        /// </summary>
        public void Disable() {
            uh.enabled = false;
        }

        public void Enable() {
            uh.enabled = true;
        }
    }
}
