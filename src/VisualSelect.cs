/// <summary>
/// Default selection visual: shows its effect on every selected block unless another effect
/// (e.g. the crit view) has disabled it.
/// </summary>
public class VisualSelect : ConditionalSelectEffectHandler
{
	public bool DefaultViewDisabled { get; set; }

	public override bool CheckField(Block block)
	{
		return true;
	}

	public override bool ShouldShow(Block block, int index)
	{
		return !DefaultViewDisabled;
	}
}
