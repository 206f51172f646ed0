/*
 * Forwards clicks on the attached tk2d UI item to onWeaponSelect with this button's weapon and
 * game object, and lets callers set that item's enabled flag.
 */
namespace MelriRia.Bonuses {
    using UnityEngine;

    [RequireComponent(typeof(tk2dUIItem))]
    public class WeaponSelectButton : MonoBehaviour {

        public WeaponTypes buttonWeapon;

        tk2dUIItem uiItem;

        public System.Action<WeaponTypes, GameObject> onWeaponSelect;

    void Start () {
            uiItem = GetComponent<tk2dUIItem>();
            uiItem.OnClick += onClick;
        }

        void onClick() {
            // onWeaponSelect is invoked with no null check, so a listener must be assigned before
            // the first click.
            onWeaponSelect(buttonWeapon, gameObject);
        }

        public void Disable() {
            uiItem.enabled = false;
        }

        public void Enable() {
            uiItem.enabled = true;
        }
    }
}
