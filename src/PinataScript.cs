/*
 * Shows a pinata's damage by switching an overlay sprite object on or off, and at the last level
 * by replacing the main sprite; Start resets it to level 0.
 */
using UnityEngine;

public class PinataScript : MonoBehaviour
{


    public GameObject _damageSpriteObj;
    public Sprite _finalStageSprite;
    private tk2dSprite damageSprite;
    private const uint FINAL_DAMAGE_LEVEL = 3;

    // Use this for initialization
    void Start()
    {
        // Cached here, so levels 1 and 2 need Start to have run first.
        damageSprite = _damageSpriteObj.GetComponent<tk2dSprite>();
        SetDamageLevel(0);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void SetDamageLevel(uint level) {
        switch(level) {
            case 0:
                _damageSpriteObj.SetActive(false);
                break;
            case 1:
                _damageSpriteObj.SetActive(true);
                damageSprite.SetSprite("pinata_damage_1");
                break;
            case 2:
                _damageSpriteObj.SetActive(true);
                damageSprite.SetSprite("pinata_damage_2");
                break;
            // Level 3 hides the overlay and swaps the base sprite; any level above 3 matches no
            // case and changes nothing.
            case FINAL_DAMAGE_LEVEL:
                _damageSpriteObj.SetActive(false);
                GetComponent<SpriteRenderer>().sprite = _finalStageSprite;
                break;
        }
    }
}
