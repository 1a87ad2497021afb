/*
 * Decides what a restart request does. Once the shop tutorial is solved, it opens the shop menu.
 * Before that, it restarts the stage when the player has energy, or plays a disabled-button sound
 * and opens the energy menu.
 */
using Galvomex;
using UnityEngine;

public class StageRestarter
{
	private bool IsShopTutorialSolved
	{
		get
		{
			// A fresh hook is built for each check only to read its IsSolved.
			ShopTutorialHook shopTutorialHook = new ShopTutorialHook();
			return shopTutorialHook.IsSolved;
		}
	}

	private bool PlayerHasEnergy
	{
		get
		{
			// Strictly greater than zero, so exactly zero energy counts as none.
			return ClientHandler.Instance.Currency.CurrentCurrency.PlayEnergyData.CurrentEnergy > 0;
		}
	}

	public void Restart()
	{
		if (IsShopTutorialSolved)
		{
			AdditiveUI.Open("MenuShop");
		}
		else
		{
			HandleRestartForTutorial();
		}
	}

	public void HandleRestartForTutorial()
	{
		if (PlayerHasEnergy)
		{
			RestartStage();
		}
		else
		{
			LaunchEarnEnergyDialog();
		}
	}

	private void RestartStage()
	{
		// The preload delegate is attached before the load starts, so the main game is prepared
		// while GameMain loads.
		LoadSceneHelper.Instance.PreLoadDelegate += ClientHandler.Instance.MainGameClient.PrepareMainGame;
		LoadSceneHelper.Load("GameMain");
	}

	private void LaunchEarnEnergyDialog()
	{
		SoundManager.Instance.PlaySFXFromResources("Sounds/SFX/General/UI_Button_Disabled");
		AdditiveUI.Open("MenuPlayenergy");
	}
}
