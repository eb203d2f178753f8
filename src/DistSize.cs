/*
 * Scales the object in proportion to its distance from target, relative to its scale at Start. At
 * defaultDistance it keeps that scale; at twice that distance it doubles.
 */
using UnityEngine;

public class DistSize : MonoBehaviour {

    [Header("Settings")]
    public Transform target;
    [Header("Tweaks")]
    public float defaultDistance = 1f;
    [Header("Data")]
    private Vector3 _initialScale;

    // Use this for initialization
    void Start() {
        _initialScale = transform.localScale;
    }

    // Update is called once per frame
    void Update() {
        if (target) {
            transform.localScale = _initialScale * (Vector3.Distance( transform.position, target.position ) / defaultDistance);
        }
    }
}
