/*
 * Scene names kept in one place, so callers refer to Scenes members instead of repeating literals.
 * A value must be changed together with whatever it names.
 */
namespace HP
{
    public class Scenes
    {
        public const string PopupSidekickUnlock = "MenuPopupSidekickUnlock";
        public const string Options = "MenuOptions";
        public const string Shop = "MenuShop";
        public const string SidekickShop = "MenuSidekickShop";
        /// <summary>
        /// The member name differs from its value: WorldMap holds "MenuMain", so searching for the
        /// value will not find this member name.
        /// </summary>
        public const string WorldMap = "MenuMain";
        public const string Popup = "MenuPopup";
        public const string Friendlist = "MenuFriends";
        public const string RealMoneyShop = "MenuRealmoneyShop";
        public const string MenuPlayenergy = "MenuPlayenergy";
        public const string PopupAreaUnlock = "MenuAreaUnlock";
        public const string PopupReward = "MenuRewardPopup";
        public const string Error = "MenuError";
        public const string Game = "GameMain";
        public const string GameUI = "GameUI";
        public const string Pause = "GamePause";
        public const string HZLogin = "MenuHZLogin";
        public const string ReLogin = "MenuReLogin";
    }
}
