/// <summary>
/// The options screen (scene "MenuOptions") with the sound toggles.
/// </summary>
public class UIOptions : AdditiveUI
{
	public override string GetInstanceScene()
	{
		return HP.Scenes.Options;
	}
}
