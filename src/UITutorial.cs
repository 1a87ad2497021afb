/// <summary>
/// The tutorial overlay scene ("MenuTutorial") as an additive UI; the back key passes it by.
/// </summary>
public class UITutorial : AdditiveUI
{
	public override string GetInstanceScene()
	{
		return "MenuTutorial";
	}
}
