/*
 * Unlock-area reply: updated save game and messages.
 */
using Priberen.MobileFramework;

public class UnlockAreaResponse : PMFNetResponseData
{
    public RsSaveGame loadGame = new RsSaveGame();
    public ResponseMessageList getMessages = new ResponseMessageList();
}
