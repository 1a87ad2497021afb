/// <summary>
/// Logic that CoreGameplay's UpdateInjectorHandler starts, updates each frame and destroys.
/// </summary>
public interface IUpdateInjection
{
	void Start();
	void Update();
	void OnDestroy();
}
