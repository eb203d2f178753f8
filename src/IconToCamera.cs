using UnityEngine;

/// <summary>
/// Start and Update are empty; adding this changes nothing.
/// </summary>
public class IconToCamera : MonoBehaviour {

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }
}
