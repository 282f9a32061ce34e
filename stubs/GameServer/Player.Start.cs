// Stand-in of the game's server: the player's state of the start screen and options.
namespace GameServer
{
	public partial class Player
	{
		// レビュー登録済み (serial/register)
		public bool reviewed;
	}
}
