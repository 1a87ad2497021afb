/// <summary>
/// Finds the data for the level the main game will load. LevelToLoad is one-based, so ID 3 reads
/// index 2, and an ID of 0 or less reads index 0. Levels come from the current savegame when online
/// requests are on, otherwise from game data. An index past the end returns null.
/// </summary>
public class CurrentLevelDataProvider {

                public RsSaveGame.LevelData Data {
                        get {
                                int levelIndex = LevelIndex;
                                var levels = OnlineRequestSwitch.UseOnlineRequest ? ClientHandler.Instance.CurrentSavegame.Levels : GameData.Instance.GetLevels();
                                if(levelIndex < levels.Length) {
                                        return levels[levelIndex];
                                }
                                return null;
                        }
                }

                int LevelIndex 
                {
                        get {
                                int levelId = ClientHandler.Instance.MainGameClient.LevelToLoad;
                                int index = levelId > 0 ? levelId - 1 : 0;
                                return index;
                        }
                }
        }
