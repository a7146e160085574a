/*
 * Moves a floating enemy straight ahead through its CharacterController, pinned to its starting
 * height. It turns around at random when it bumps walls, the EnemyHit layer or the player, and
 * attacks on touching the player. Start either faces the player on the horizontal plane or turns
 * at random. OnDrop tweens the sprite to its hover height and scales it up from zero.
 */
using System;
using UnityEngine;

public class Globos : BaseEnemy {
    public float speed = 40f;
    public float height = 8.5f;
    public bool startTowardsPlayer;

    GameObject sprite;

    float lastTurn;
    float y;
    CharacterController controller;

    void Awake() {
        sprite = transform.Find("Sprite").gameObject;
    }

    void Start() {
        base.Start();
        controller = GetComponent<CharacterController>();
        y = transform.position.y;
        if (startTowardsPlayer) {
            transform.LookAt(Player.main.transform.position.WithY(transform.position.y));
        } else {
            Bounce();
        }
    }

    void Update() {
        if (Player.main.freeze) return;
        if (alive && !lockMove) {
            controller.Move(transform.forward * speed * Time.deltaTime);
            transform.position = transform.position.WithY(y);
        }
    }

    void OnDrop() {
        if (sprite.transform.localPosition.y != height) {
            LeanTween.moveLocalY(sprite, height, 0.25f);
        }
        var scale = sprite.transform.localScale;
        sprite.transform.localScale = new Vector3(0f,0f,0f);
        LeanTween.scale(sprite, scale, 0.25f);
    }

    void OnControllerColliderHit(ControllerColliderHit hit) {
        if (hit.gameObject == Player.main.gameObject) {
            Attack();
        }
        // Turns happen at most once per 0.1 seconds, so staying in contact or touching several
        // colliders at once doesn't spin it repeatedly.
        if (Time.time - lastTurn > 0.1f) {
            if (hit.gameObject.layer == LayerMask.NameToLayer("Walls") || hit.gameObject.layer == LayerMask.NameToLayer("EnemyHit") || hit.gameObject == Player.main.gameObject) {
                lastTurn = Time.time;
                Bounce();
            }
        }
    }

    void Bounce() {
        var euler = transform.eulerAngles;
        // Adds 135–224 degrees and snaps the result to a multiple of 45, e.g. 90+150=240 rounds to
        // 225, so it always leaves in one of eight directions.
        euler.y = euler.y + UnityEngine.Random.Range(135, 225);
        euler.y = Mathf.Round(euler.y / 45f) * 45f;
        transform.eulerAngles = euler;
    }
}
