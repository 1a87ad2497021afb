/// <summary>
/// Neutral block offset and scale: zero offsets, unit scales and an empty Update, all virtual so
/// subclasses can override them.
/// </summary>
public class BlockPositionOffset
{
    public virtual float GetCurrentOffsetX()
    {
        return 0.0f;
    }

    public virtual float GetCurrentOffsetY()
    {
        return 0.0f;
    }

	public virtual float GetCurrentScaleX()
	{
		return 1.0f;
	}

	public virtual float GetCurrentScaleY()
	{
		return 1.0f;
	}

    public virtual void Update()
    {
    }
}
