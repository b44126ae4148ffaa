using IrrlichtNETCP;
using Common.Menu;
using Common.PowerUps;
using Common.GameManager;
using Common.Input;
using Common.HUD;
using Space;
using Ships;

namespace Common
{
	/// <summary>
	/// A struct with some global variables
	/// </summary>
	internal struct ComObj
	{
		// Base
		internal const string VERSION = "1.0.1";

		// Irrlicht
		internal static IrrlichtDevice device;
		
		// Scenenodes
		internal static SceneNode gameScene, menuScene;

		// Managers and other important instances, 
		internal static Debug debugger;
		/// <summary>
		/// Each manager sets its own field in its constructor, so a field is null until that object
		/// is built.
		/// </summary>
		internal static SpaceMgr spaceMgr;
		internal static GameMgr gameMgr;
		internal static StarMgr starMgr;
		internal static DustMgr dustMgr;
		internal static BorderMgr borderMgr;
		internal static GalaxyMgr galaxyMgr;
		internal static ShipMgr shipMgr;
		internal static PowerUpMgr powerUpMgr;
		internal static GameInputMgr gameInputMgr;
		internal static MenuInputMgr menuInputMgr;
		internal static MainMenu mainMenu;
		internal static PlayerShip playerShip;
		internal static HeadUpDisplay hud;
		// Where the timers' events wait for the main cycle
		internal static TimerEvents timerEvents = new TimerEvents();
	}
}
