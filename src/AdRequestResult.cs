/// <summary>
/// The state of a provider's current request, with the network's message for it.
/// </summary>
public class AdRequestResult
{
	public RequestResultState State
	{
		get;
		private set;
	}

	public string Info
	{
		get;
		private set;
	}

	public void SetState(RequestResultState state, string info = null)
	{
		this.State = state;
		this.Info = info;
	}

	/// <summary>
	/// True once the request has ended, whether the ad was shown, aborted, failed or timed out.
	/// </summary>
	public bool IsFinished()
	{
		return this.State == RequestResultState.Finished || this.State == RequestResultState.Aborted
			|| this.State == RequestResultState.Error || this.State == RequestResultState.TimeOut;
	}

	public bool IsFinishedOrUndefined()
	{
		return this.State == RequestResultState.Undefined || this.IsFinished();
	}
}
