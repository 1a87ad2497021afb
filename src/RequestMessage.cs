/*
 * Wraps a ResponseMessage as a ClientMessage for gift requests.
 */
using UnityEngine;

public class RequestMessage : ClientMessage
{
	public RequestMessage(ResponseMessage message) : base(message)
	{
	}
}
