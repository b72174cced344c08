/*
 * Forwards a click to the ShopJewelController found in the scene at Start: GO_TO_SAPPHIRE calls
 * GoToSapphire and GO_TO_EMERALD calls GoToEmerald. A controller must exist when Start runs.
 */
using UnityEngine;

public class ShopJewelNavigationButton : MonoBehaviour {

    public ACTION action;

    public enum ACTION
    {
        GO_TO_EMERALD,
        GO_TO_SAPPHIRE
    }

    private ShopJewelController controller;

    void Start() {
        controller = FindObjectOfType<ShopJewelController>();
    }

    void OnClick() {
        switch (action)
        {
            case ACTION.GO_TO_SAPPHIRE:
            {
                controller.GoToSapphire();
                break;
            }
            case ACTION.GO_TO_EMERALD:
            {
                controller.GoToEmerald();
                break;
            }
        }
    }
}
