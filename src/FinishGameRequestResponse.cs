/*
 * Response to finishing a game: end-game text, challenge progress, the reloaded save game and
 * messages, each preset to an empty instance.
 */
using Priberen.MobileFramework;

public class FinishGameRequestResponse : PMFNetResponseData
{
	public PMFResponseTextData		endGame = new PMFResponseTextData();
	public ResponseChallengeData	reportChallengeProgress = new ResponseChallengeData();
	public RsSaveGame				loadGame=new RsSaveGame();
	public ResponseMessageList		getMessages = new ResponseMessageList();
	public FinishGameRequestResponse()
	{
	}
}
