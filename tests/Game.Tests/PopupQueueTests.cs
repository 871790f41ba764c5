/*
 * Builds a bare scene with only a popup panel and an EZGUIController wired to it. It checks that
 * popups queued during a minigame stay hidden, and that after NextPopup they show one at a time in
 * the order added, each OK tap running that popup's callback before the next appears. The
 * constructor's order matters: Awake must find the panel already set, and Start must not run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// EZGUIController's popup queue over its PopupPanel, in the least scene: the controller object and its popup.
public class PopupQueueTests
{
    readonly PopupPanel _popup;
    /// <summary>
    /// Callbacks append here as they run, so the assertions check both that each one ran and in
    /// what order.
    /// </summary>
    readonly List<string> _closed = new List<string>();

    public PopupQueueTests()
    {
        EngineLoop.SceneBuilder = null;
        Application.LoadLevel("Test");
        // The flag is static and outlives a test, so it is reset before any popup is queued.
        EZGUIController.minigameActive = false;

        _popup = SceneKit.Panel<PopupPanel>("PopupPanel", null);
        SceneKit.Set(_popup, "_titleLabel", SceneKit.Label("Title", _popup.transform, ""));
        SceneKit.Set(_popup, "_mainLabel", SceneKit.Label("Message", _popup.transform, ""));
        // Each field name loses its leading underscore to name the child object, so
        // "_centerButton" becomes "centerButton".
        foreach (string button in new[] { "_leftButton", "_centerButton", "_rightButton" })
            SceneKit.Set(_popup, button, SceneKit.Control<UIBtnChangePanel>(button.Substring(1), _popup.transform, ""));

        GameObject controllerObject = new GameObject("EZGUIController");
        // While the object is inactive, AddComponent defers Awake, so _popupPanel can be set
        // before Awake looks for it.
        controllerObject.SetActive(false);
        EZGUIController controller = controllerObject.AddComponent<EZGUIController>();
        SceneKit.Set(controller, "_popupPanel", _popup);
        controller.enabled = false; // its Start wires the house HUD, which this scene does not have
        controllerObject.SetActive(true); // Awake: finds the popup panel

        _popup.gameObject.SetActive(true);
        EngineLoop.Step(); // PopupPanel.Start connects its buttons
        // Hidden again so each test starts from a closed popup, which the first assertion relies
        // on.
        _popup.gameObject.SetActive(false);
    }

    void TapOk()
    {
        _popup.centerButton.OnInput(new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.TAP });
    }

    [Fact]
    public void PopupsShowOneAtATimeInOrderAndWaitForAMinigame()
    {
        EZGUIController.minigameActive = true;
        EZGUIController.AddPopup("Payday", "You earned 40 coins.", () => _closed.Add("Payday"));
        EZGUIController.AddPopup("Stork", "A baby is on the way.", () => _closed.Add("Stork"));
        Assert.False(_popup.gameObject.activeSelf);

        EZGUIController.minigameActive = false;
        EZGUIController.NextPopup(); // as MinigamePanel.FinishShift does
        Assert.True(_popup.gameObject.activeSelf);
        Assert.Equal("Payday", _popup.titleLabel.Text);
        Assert.Equal("OK", _popup.centerButton.Text);

        TapOk();
        Assert.Equal(new[] { "Payday" }, _closed);
        // The popup stays open and shows the next queued entry at once.
        Assert.True(_popup.gameObject.activeSelf);
        Assert.Equal("Stork", _popup.titleLabel.Text);
        Assert.Equal("A baby is on the way.", _popup.mainLabel.Text);

        TapOk();
        Assert.Equal(new[] { "Payday", "Stork" }, _closed);
        // With the queue empty, the OK tap hides the popup.
        Assert.False(_popup.gameObject.activeSelf);
    }
}
