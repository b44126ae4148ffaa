using System;
using IrrlichtNETCP;


namespace Common.Input
{
	/// <summary>
	/// Summary description Keyboard input.
	/// </summary>
	internal class GameInputMgr
	{
		// Field to save the pressed keys
		private bool[] keys = new bool[255];

		// Constructor
		public GameInputMgr()
		{
			// Save the instance globally
			ComObj.gameInputMgr = this;
		}
		
		public bool OnEvent(Event nowEvent)
		{
			#region InputDetection
			// Save state of the key in question
			if(nowEvent.Type == EventType.KeyInput && nowEvent.KeyPressedDown)
			{
				// KeyCode is used directly as an index into the 255-entry array, so codes must be
				// below 255.
				keys[(int)nowEvent.KeyCode] = true;
				return true;
			}
			else if(nowEvent.Type == EventType.KeyInput && !nowEvent.KeyPressedDown)
			{
				keys[(int)nowEvent.KeyCode] = false;
				return true;
			}
			
			#endregion InputDetection

			else
				return false;
		}

		public void Update(int FPS)
		{
			#region Operations - Player-Ship

			// Held keys act every frame with FPS-scaled steps, e.g. 240/60 = 4 degrees per frame
			// at 60 FPS, 240 degrees per second.
			for(int i=0; i<=254; i++)
			{
				// Asking for wether a key is pressed
				if(keys[i])
				{
					switch(i)
					{
						// KeyUp (increase speed)
						case(int)KeyCode.UpKey:
							ComObj.playerShip.IncSpeed(20f/FPS);
							break;
							
						// KeyDown (decrease speed)
						case(int)KeyCode.DownKey:
							ComObj.playerShip.SlowDown(10f/FPS);
							break;
							
						// KeyLeft (change direction clockwise)
						case(int)KeyCode.LeftKey:
							ComObj.playerShip.Rotation += new Vector3D(0, 0, 240f/FPS);
							break;

						// KeyRight (change direction counter-clockwise)
						case(int)KeyCode.RightKey:
							ComObj.playerShip.Rotation -= new Vector3D(0, 0, 240f/FPS);
							break;

						// KeySpace (Fire shot)
						case(int)KeyCode.SpaceKey:
							// Turns on both laser..
							ComObj.playerShip.FireLaser();
							break;

						// KeyCtrl (Launch missile)
						case(int)KeyCode.ControlKey:
							ComObj.playerShip.FireMissile();
							break;

						// KeyEscape (Jumps back to main (actual pause) menu)
						case(int)KeyCode.EscapeKey:
							// One-shot keys clear their own flag so one press acts once instead of
							// on every frame while held.
							keys[(int)KeyCode.EscapeKey] = false;
							ComObj.mainMenu.SwitchSceneToMenu();

							break;

						case(int)KeyCode.F:
							keys[(int)KeyCode.F] = false;
							ComObj.hud.ShowFPS = !ComObj.hud.ShowFPS;
							break;

						// Monitor-Switch
						case(int)KeyCode.Tab:
							ComObj.hud.Monitor += 1;
							// Cycles the monitor through 0, 1, 2.
							if(ComObj.hud.Monitor > 2)
								ComObj.hud.Monitor = 0;
							keys[(int)KeyCode.Tab] = false;
							break;
					}
					
				}
				else
				{
					switch(i)
					{
						// Force the ship to slow down
						case(int)KeyCode.UpKey:
							// With the up key released the ship coasts down at 5 per second, half
							// the rate of braking.
							ComObj.playerShip.SlowDown(5f/FPS);
							break;
					}
				}
								
			}
			#endregion Operations

		}

	}

	/// <summary>
	/// The MenuInputMgr managed the events fired by pressing key as/while the Menu-Scene is active.
	/// </summary>
	internal class MenuInputMgr
	{
		public MenuInputMgr()
		{
			// Save the instance globally
			ComObj.menuInputMgr = this;
		}

		public bool OnEvent(Event nowEvent)
		{
			#region MenuDetection
			// Handle the events
			if(nowEvent.Type == EventType.KeyInput && nowEvent.KeyPressedDown)
			{
				switch(nowEvent.KeyCode)
				{
					case(KeyCode.UpKey):
						ComObj.mainMenu.SelectorUp();
						break;
					case(KeyCode.DownKey):
						ComObj.mainMenu.SelectorDown();
						break;
					case(KeyCode.Return):
						ComObj.mainMenu.SelectorReturn();
						break;
					case(KeyCode.RightKey):
						break;
				}
				return true;
			}
			else
				return false;
			#endregion 
			

		}
	}
}
