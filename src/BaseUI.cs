/*
 * Copies the parts, fuel, rockets and log strings into their Text labels every frame, so other
 * code changes the display just by assigning a string. showWin and showFail turn on the
 * end-of-game objects.
 */
using UnityEngine.UI;
using UnityEngine;

public class BaseUI : MonoBehaviour {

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
        // These copies run every frame whether or not the value changed, so a new string shows on
        // the next frame.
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
