using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Item shop screen. Main panels are hidden while it is open and restored before it closes.
/// </summary>
public class UIShop : AdditiveUI
{
    public override string GetInstanceScene()
    {
        return "MenuShop";
    }

    protected override IEnumerator Opened()
    {
        // UI cameras are enabled and panels hidden before the base opening runs.
        UIMainHandler.EnableUICameras(true);
        UIMainHandler.HidePanels(true);
        yield return StartCoroutine(base.Opened());
    }

    protected override IEnumerator PreClose()
    {
        UIMainHandler.HidePanels(false);
        yield return StartCoroutine(base.PreClose());
    }

    public override void CloseThis()
    {
        Close(this, false);
    }

    // The play step: StageRestarter's energy branch starts the chosen level, or without energy opens its dialog.
    public void Play()
    {
        new StageRestarter().HandleRestartForTutorial();
    }
}
