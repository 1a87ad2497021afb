/// <summary>
/// The stage of one ad request; Undefined means no request is open.
/// </summary>
public enum RequestResultState
{
	Undefined,
	Waiting,
	Ready,
	Finished,
	Aborted,
	Error,
	TimeOut
}
