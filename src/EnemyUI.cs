/*
 * Copies the parts, fuel, rockets and log strings into their Text labels every frame, so other
 * code only needs to set the strings. showWin and showFail switch on the win and fail objects, and
 * nothing here switches them off again.
 */
using UnityEngine.UI;
using UnityEngine;

public class EnemyUI : MonoBehaviour {
    [Header("Tweaks")]
    public GameObject win;
    public GameObject fail;
    public Text txtParts;
    public Text txtFuel;
    public Text txtRockets;
    public Text txtLog;
    [Header("Data")]
    public string parts = string.Empty;
    public string fuel = string.Empty;
    public string rockets = string.Empty;
    public string log = string.Empty;


    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        txtParts.text = parts;
        txtFuel.text = fuel;
        txtRockets.text = rockets;
        txtLog.text = log;
    }
    public void showWin() {
        win.SetActive( true );
    }
    public void showFail() {
        fail.SetActive( true );
    }
}
