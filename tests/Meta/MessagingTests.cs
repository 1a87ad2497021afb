/*
 * Feeds server message lists into MessagingHandler and checks where they end up. The level-up and
 * tournament categories reach their clients as typed messages, while any other category is kept as
 * a generic message. Sending the same list twice adds nothing, and a handled message does not
 * return when it is sent again.
 */
using System.Linq;
using Xunit;

public class MessagingTests
{
	/// <summary>
	/// Each amount becomes its own soft-currency attachment, so 50 and 25 give two attachments.
	/// </summary>
	static ResponseMessage Message(string id, string category, string text, params int[] softCurrency)
	{
		return new ResponseMessage
		{
			MessageId = id, Category = category, Message = text,
			Attachments = softCurrency.Select(amount => new ResponseMessage.ResponseAttachment { ItemId = "SoftCurrency", Amount = amount }).ToArray()
		};
	}

	[Fact]
	public void MessagesGoToTheFilterThatClaimsThemOnceAndTheRestToTheInbox()
	{
		MessagingHandler messaging = MessagingHandler.Create();
		LevelUpClient levelUps = LevelUpClient.Create(messaging);
		TournamentHandler.Create(messaging);
		int reached = 0;
		levelUps.OnLevelUp += message => reached = message.Level;
		ResponseMessageList list = new ResponseMessageList { Messages = new[] {
			Message("1", "levelup", "4"),
			Message("2", "tournament", "{\"Rank\":2,\"Points\":10,\"Participants\":5}"),
			Message("3", "ad_reward", "", 50, 25) } };

		messaging.UpdateMessages(list);
		// The second delivery of the same list must leave the inbox and the level-up event
		// unchanged.
		messaging.UpdateMessages(list);

		Assert.Equal(4, reached);
		// Three messages, not six: the claimed ones are kept in the inbox too, and the repeats
		// were dropped.
		Assert.Equal(3, messaging.Inbox.GetAllMessages().Count);
		Assert.IsType<LevelUpMessage>(messaging.Inbox.GetMessages(MessageInbox.MessageType.LevelUp).Single());
		Assert.Equal(2, MessageInbox.Instance.GetMessages<TournamentResultMessage>().Single().Rank);
		// Null leaves the type open and filters by category alone.
		ClientMessage reward = messaging.Inbox.GetMessages(null, "ad_reward").Single();
		Assert.Same(reward, messaging.Inbox.GetMessages(MessageInbox.MessageType.Other).Single());
		// The two attachments add up: 50 + 25 = 75.
		Assert.Equal(75, reward.Reward["SoftCurrency"]);
	}

	[Fact]
	public void HandledMessageLeavesTheInboxAndDoesNotComeBack()
	{
		MessagingHandler messaging = MessagingHandler.Create();
		ResponseMessageList list = new ResponseMessageList { Messages = new[] { Message("7", "ad_reward", "", 50) } };
		messaging.UpdateMessages(list);
		ClientMessage shown = messaging.Inbox.GetAllMessages().Single();
		ClientMessage invalid = null;
		messaging.Inbox.OnInvalidMessage += message => invalid = message;

		shown.NotifyMessageHandled();
		// Sending the handled message again reports it through OnInvalidMessage instead of adding
		// it back.
		messaging.UpdateMessages(list);

		Assert.True(shown.IsHandled);
		Assert.Same(shown, invalid);
		Assert.Empty(messaging.Inbox.GetAllMessages());
	}
}
