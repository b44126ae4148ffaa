/*
 * Builds and runs the main menu scene. The constructor registers the menu in ComObj and fills the
 * menu scene: a light and a sun billboard circling the origin, nine spinning textured spheres, a
 * star skybox, and a camera flying a spline past the spheres. It then shows the menu scene instead
 * of the game scene and attaches a menu input handler. The selector methods move a cursor over
 * four entries and act on it. DrawMenu draws the text and images while the menu scene is visible,
 * and SwitchSceneToMenu returns to this state from the game.
 */
using System;
using Common;
using IrrlichtNETCP;
using Common.Input;
using Common.GameManager;

namespace Common.Menu
{
	class MainMenu
	{
		/// <summary>
		/// used to draw the selector / cusors onto the screen
		/// </summary>
		private CameraSceneNode camera;
		/// <summary>
		/// Reused for every animator the constructor creates. When the constructor finishes, it
		/// holds the camera's spline animator, which SwitchSceneToMenu attaches again.
		/// </summary>
		private Animator anim;

		private Texture logo;
		private Texture selector;
		private LightSceneNode light;
		private SceneNode[] planet;
		private SceneNode sun;
		private SceneNode skyBox;

		private GUIFont font0;
		private GUIFont font1;

		/// <summary>
		/// Polygon count passed to every planet sphere.
		/// </summary>
		private const int POLYS = 30;
		//selector/cursor  position
		private Position2D selectorPos = new Position2D(70, 247);

		/// <summary>
		/// CONSTRUCTOR METHOD
		/// </summary>
		public MainMenu()
		{
			ComObj.mainMenu = this;

			//fonts
			font0 = ComObj.device.GUIEnvironment.GetFont("gfx/fonts/font1.xml");
			// The built-in font draws only the small footer line; font0 draws the menu entries.
			font1 = ComObj.device.GUIEnvironment.BuiltInFont;
			

			//light
			anim = ComObj.device.SceneManager.CreateFlyCircleAnimator(new Vector3D(), 250f, 0.00037f);

			light = ComObj.device.SceneManager.AddLightSceneNode(ComObj.menuScene, new Vector3D(), Colorf.White, 200f);
			// The light and the sun billboard share one fly-circle animator, so the sun shows
			// where the light is as both circle the origin at radius 250.
			light.AddAnimator(anim);
			sun = ComObj.device.SceneManager.AddBillboardSceneNode(ComObj.menuScene, new Dimension2Df(100, 100));
			sun.SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/sun.jpg"));
			sun.SetMaterialType(MaterialType.TransparentAddColor);
			sun.SetMaterialFlag(MaterialFlag.Lighting, false);
			sun.AddAnimator(anim);

			//graphic & animations
			logo = ComObj.device.VideoDriver.GetTexture("gfx/menu/logo.png");
			selector = ComObj.device.VideoDriver.GetTexture("gfx/menu/selector.png");

			int index = 0;
			planet = new SceneNode[9];
			Vector3D[] photoRoutePoint = new Vector3D[9]; //multiple way points would cause a sort of spline a la "wandering around", every waypoint is a position where the camera waits / fixed
			Random random = new Random();
			//centerplanet
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(5, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet7.jpg"));
			photoRoutePoint[index] = new Vector3D(0, 30, 0);
			// Each planet sits beside its camera waypoint, shifted only along X (here by 20 units,
			// with a radius of 5), so the camera passes near it rather than through it.
			planet[index].Position = new Vector3D(photoRoutePoint[index].X + 20, photoRoutePoint[index].Y, photoRoutePoint[index].Z);

			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(10, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet4.jpg"));
			photoRoutePoint[index] = new Vector3D(-30, -30, 0);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X + 20, photoRoutePoint[index].Y, photoRoutePoint[index].Z);

			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(10, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet0.jpg"));
			photoRoutePoint[index] = new Vector3D(60, -60, 30);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X + 20, photoRoutePoint[index].Y, photoRoutePoint[index].Z);

			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(4, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet1.jpg"));
			photoRoutePoint[index] = new Vector3D(45, -70, 55);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X + 8, photoRoutePoint[index].Y, photoRoutePoint[index].Z);

			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(8, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet2.jpg"));
			photoRoutePoint[index] = new Vector3D(-90, -90, 80);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X + 16, photoRoutePoint[index].Y, photoRoutePoint[index].Z);

			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(20, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet3.jpg"));
			photoRoutePoint[index] = new Vector3D(110, 65, -180);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X - 55, photoRoutePoint[index].Y, photoRoutePoint[index].Z);
			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(10, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet5.jpg"));
			photoRoutePoint[index] = new Vector3D(180, -10, 100);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X - 30, photoRoutePoint[index].Y, photoRoutePoint[index].Z);

			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(8, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet8.jpg"));
			photoRoutePoint[index] = new Vector3D(-210, -200, -100);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X + 16, photoRoutePoint[index].Y, photoRoutePoint[index].Z);
			
			index++;
			planet[index] = ComObj.device.SceneManager.AddSphereSceneNode(5, POLYS, ComObj.menuScene);
			planet[index].SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture("gfx/menu/planet6.jpg"));
			photoRoutePoint[index] = new Vector3D(240, 120, -100);
			planet[index].Position = new Vector3D(photoRoutePoint[index].X - 10, photoRoutePoint[index].Y, photoRoutePoint[index].Z);

            // GetUpperBound(0) is 8, so all nine planets get their own spin animator and the menu
            // ID.
            for (index = 0; index <= planet.GetUpperBound(0); index++)
            {
				anim = ComObj.device.SceneManager.CreateRotationAnimator(new Vector3D(0, 0.05f, 0));
				planet[index].AddAnimator(anim);
				planet[index].ID = (int)ObjectIDs.menu;
            }

			//skybox
			Texture[] skyTex = new Texture[6];

			for (index = 0; index <= 5; index++)
			{
				skyTex[index] = ComObj.device.VideoDriver.GetTexture("gfx/menu/stars0.jpg");
			}
			skyBox = ComObj.device.SceneManager.AddSkyBoxSceneNode(ComObj.menuScene, skyTex, (int)ObjectIDs.menu);

			// After reversing, the spline begins at the last planet's waypoint (240, 120, -100)
			// and ends near the center planet at (0, 30, 0).
			Array.Reverse(photoRoutePoint);
			// The spline starts at time 0 with speed 0.08 and tightness 1.2. The anim field keeps
			// this animator for SwitchSceneToMenu.
			anim = ComObj.device.SceneManager.CreateFollowSplineAnimator(0, photoRoutePoint, 0.08f, 1.2f);
			camera = ComObj.device.SceneManager.AddCameraSceneNode(ComObj.menuScene);
			camera.AddAnimator(anim);
			camera.ID = (int)ObjectIDs.menu;

			// SwitchSceneToMenu restores this same pairing of visible and hidden scenes.
			ComObj.gameScene.Visible = false;
			ComObj.menuScene.Visible = true;

			//events
			MenuInputMgr menuInputMgr = new MenuInputMgr();
			ComObj.device.OnEvent += new OnEventDelegate(menuInputMgr.OnEvent);

			//gamemanager
			GameMgr gameMgr = new GameMgr();
		}

		//Selectoer/Cursor MEthods
		public void SelectorUp()
		{
			// The four entries sit 50 apart, from 247 to 397. Moving up from the first wraps to
			// the last: 297 gives 247, and 247 gives 397.
			if (selectorPos.Y > 247) 
				selectorPos.Y -= 50;
			else
				selectorPos.Y = 397;
		}

		public void SelectorDown()
		{
			// Mirrors SelectorUp: 347 gives 397, and 397 wraps to 247.
			if (selectorPos.Y < 397)
				selectorPos.Y += 50;
			else
				selectorPos.Y = 247;
		}

		public void SelectorReturn()
		{
			// Only the first entry (247) and the last (397) act; 297 and 347 match no case and do
			// nothing.
			switch (selectorPos.Y)
			{
				case 247:
					ComObj.gameMgr.StartLvl(1);
					break;
				case 397:
					ComObj.device.Close();
					break;
			}
		}

		public void SwitchSceneToMenu()
		{
			// Reattaches the spline animator kept in anim, so the camera resumes its menu flight.
			camera.AddAnimator(anim);
			// Removing with a new delegate works because delegates compare equal by target and
			// method. Game input stops before menu input is added.
			ComObj.device.OnEvent -= new OnEventDelegate(ComObj.gameInputMgr.OnEvent);
			ComObj.device.OnEvent += new OnEventDelegate(ComObj.menuInputMgr.OnEvent);
			// Camera aim, position and parent are reset so that no placement from the game scene
			// carries over.
			camera.Target = new Vector3D(0, 0, 0);
			camera.Position = new Vector3D(0, 0, -50);
			camera.Parent = ComObj.menuScene;

			ComObj.menuScene.Visible = true;
			ComObj.gameScene.Visible = false;
		}

		/// <summary>
		/// DRAWING METHODS
		/// </summary>
		public void DrawMenu()
		{
			if (ComObj.menuScene.Visible)
			{
				// Retargeting on every draw keeps the moving camera looking at the origin while it
				// follows the spline.
				camera.Target = new Vector3D(0, 0, 0);
				// The first label depends on whether a game is running, so returning from play
				// offers to continue.
				if (!ComObj.gameMgr.GameRun) 
					font0.Draw("START GAME", new Position2D(130, 250), new Color(80, 255, 255, 255));
				else
					font0.Draw("CONTINUE GAME", new Position2D(130, 250), new Color(80, 255, 255, 255));

				//draw font
				font0.Draw("INTRODUCTIONS", new Position2D(130, 300), new Color(80, 255, 255, 255));
				font0.Draw("CREDITS", new Position2D(130, 350), new Color(80, 255, 255, 255));
				font0.Draw("EXIT", new Position2D(130, 400), new Color(80, 255, 255, 255));
				// Footer in the built-in font, 12 pixels above the bottom edge, showing the game
				// and engine versions.
				font1.Draw("Abyss Game (c) 2008-2009 by WelmeVan - Game Version: " + ComObj.VERSION + " - Irrlicht Engine Version: " + ComObj.device.Version, new Position2D(1, ComObj.device.VideoDriver.ScreenSize.Height - 12), new Color(100, 255, 255, 255));

				ComObj.device.VideoDriver.Draw2DImage(logo, new Position2D(40, 30), new Color(200, 255, 255, 255), true);
				// Labels sit at Y 250 to 400 and the selector at 247 to 397, so the cursor image
				// lines up 3 pixels above each entry.
				ComObj.device.VideoDriver.Draw2DImage(selector, selectorPos, new Color(200, 255, 255, 255), true);
			}
		}
	}
}
