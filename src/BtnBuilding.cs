/*
 * A shop button for one Building that keeps its label in step with building.shrt and enables
 * itself from the shared GameApp.self state. A click selects the building as
 * GameApp.self.buildingToBuild, and hovering writes its shop description into the base log.
 */
using UnityEngine.UI;
using UnityEngine;

public class BtnBuilding : MonoBehaviour {

    [Header("Settings")]
    public Building building;
    [Header("Tweaks")]
    public Button btnThis;
    public Text txtShrt;
    public bool isCheating = false;

    // Use this for initialization
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        if (txtShrt.text != building.shrt) {
            txtShrt.text = building.shrt;
        }
        // Works only while neither side is game over. Then it needs debug cheating, or this is the
        // HQ and no HQ exists yet, or an HQ exists and parts and fuel cover both costs (costParts
        // 5 with cParts 4 disables it).
        btnThis.interactable = !GameApp.self.baseStats.gameOver && !GameApp.self.enemyStats.gameOver && (isCheating && GameApp.isDebuging || ( building.isHQ && !GameApp.self.baseStats.isHQbuild ) || (GameApp.self.baseStats.isHQbuild && building.costParts <= GameApp.self.baseStats.cParts && building.costFuel <= GameApp.self.baseStats.cFuel));
    }
    public void click() {
        GameApp.self.buildingToBuild = building;
    }
    public void pointerEnter() {
        GameApp.self.baseUI.log = building.getLogDescShop();
    }
}
