/// <summary>
/// Inbox entry for a finished-challenge message; pushed by the challenge filter when the category
/// matches.
/// </summary>
public class ChallengeRewardMessage : ClientMessage {
        public ChallengeRewardMessage(ResponseMessage message) : base(message) {
        }
}
