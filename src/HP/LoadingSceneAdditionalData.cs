/*
 * Two string constants; comparisons against them match the text, not the member name.
 */
namespace HP
{
    public class LoadingSceneAdditionalData
    {
        public const string ShowWelcomeScreen = "Welcome";
        public const string Won = "Won";
    }
}
