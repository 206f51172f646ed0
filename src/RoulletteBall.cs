/*
 * Keeps a separate sprite on the ball's position after every physics step and raises OnEnterSpike
 * when the ball hits an object tagged RoulletteBonusCircle.
 */
using System;
using UnityEngine;

public class RoulletteBall : SphereWorldGameObject
{
    public GameObject mySprite;
    public Action OnEnterSpike;
    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {
        base.FixedUpdate();
        mySprite.transform.position = transform.position;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {

        if (collision.gameObject.tag == "RoulletteBonusCircle")
        {
            // With no subscriber, the collision is ignored.
            if (OnEnterSpike != null)
            {
                OnEnterSpike();
            }
        }

    }
}
