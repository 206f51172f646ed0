/*
 * A coin that raises three events to its subscribers. A left click whose 2D raycast hits this
 * object raises CoinClicked, the Animator being in its "Idle" state raises CoinHitGround, and
 * entering a trigger tagged "Pot" raises CoinCollected.
 */
using System;
using UnityEngine;

public class CoinScript : MonoBehaviour {
    Animator animator;
    public System.EventHandler CoinCollected;
    public System.EventHandler CoinHitGround;
    public System.EventHandler CoinClicked;

    void Start() {
        this.animator = GetComponentInChildren<Animator>();

        // Each coin gets its own animation speed between 0.3 and 0.5.
        animator.speed = UnityEngine.Random.Range(0.3f, 0.5f);
    }

    // Update is called once per frame
    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            Vector2 mousePos2D = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
            // Casting along Vector2.zero means only a collider under the clicked world point
            // counts as a hit.
            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(mousePos2D), Vector2.zero);
            if (hit) {
                if (hit.collider.gameObject == this.gameObject) {
                    if (CoinClicked != null) {
                        CoinClicked(this.gameObject, null);
                    }
                }
            }
        }

        AnimatorStateInfo currentState = this.animator.GetCurrentAnimatorStateInfo(0);
        // This fires on every frame the state stays Idle, not just when the state is entered.
        if (currentState.IsName("Idle")) {
            if (CoinHitGround != null) {
                CoinHitGround(this.gameObject, System.EventArgs.Empty);
            }
        }


    }


    void OnTriggerEnter2D(Collider2D other) {
        if (other.tag == "Pot") {
            if (CoinCollected != null) {
                CoinCollected(this.gameObject, System.EventArgs.Empty);
            }
        }
    }

    void OnDestroy() {
    }
}
