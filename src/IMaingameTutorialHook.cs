/// <summary>
/// A main-game tutorial step as the tutorial framework applies it.
/// </summary>
public interface IMaingameTutorialHook
{
	void Preparation();
	bool IsApplyable();
	void OnSolved();
}
