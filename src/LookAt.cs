/*
 * Turns the object toward target each frame. isBillboard levels the aim point to the object's own
 * height, so it only turns about the vertical axis.
 */
using UnityEngine;

public class LookAt : MonoBehaviour {

    [Header("Settings")]
    public Transform target;
    [Header("Tweaks")]
    public bool isBillboard = false;
    [Header("Data")]
    private Vector3 _p;

    // Update is called once per frame
    void Update() {
        if (target) {
            _p = target.position;
            if (isBillboard) {
                _p.y = transform.position.y;
            }
            transform.LookAt( _p );
        }
    }
}
