using System;
using Common;
using IrrlichtNETCP;

namespace Space
{
	class Dust
	{
		private static Random random = new Random();
		private SceneNode nDust = null;
		private float lengthMul;

		/// <summary>
		/// Constructor Method - creates a dust particle.
		/// </summary>
		/// <param name="size">Size of the particle.</param>
		/// <param name="id">ID of the particle.</param>
		/// <param name="dustPos">Position of the dust.</param>
		public Dust(Dimension2Df size, int id, Vector3D dustPos)
		{
			int multiplyer = random.Next(1, 9);
			// The multiplier cancels out, so this equals 1 divided by a random 150 to 1499, about
			// 0.00067 to 0.0067.
			lengthMul = (float)multiplyer / (float)(multiplyer * (random.Next(150, 1500)));
			// A cube flattened to zero depth stands in for a plane, which is easier to rotate.
			nDust = ComObj.device.SceneManager.AddCubeSceneNode(1f, ComObj.gameScene, id); //create a cube because:
			nDust.Scale = new Vector3D(size.Width, size.Height, 0f); //there are troubles with rotating a plain - easy as that
			nDust.SetMaterialFlag(MaterialFlag.Lighting, false);

			this.Position = dustPos; //sets the particle in motion
			nDust.Name = "dust";
		}

		/// <summary>
		/// Sets / Gets the position of the dust.
		/// </summary>
		public Vector3D Position
		{
			get
			{
				return nDust.Position;
			}
			set
			{
				nDust.Position = value;
			}
		}

		/// <summary>
		/// Rotates the particle around its center (use it dynamic = called every frame!).
		/// </summary>
		/// <param name="angle">Angle to rotate.</param>
		public void CenterRotation(float angle)
		{
			Vector2D pos = new Vector2D(nDust.Position.X, nDust.Position.Y);
			AbyssMath.CenterRotation(nDust, pos, angle);
		}
		
		/// <summary>
		/// Stretches the particle.
		/// </summary>
		/// <param name="playerShipSpeed">Speed of the player.</param>
		public void Lenght(float playerShipSpeed)
		{
			// Length grows with the square of speed; e.g. lengthMul 0.002 at speed 10 gives
			// 0.002*100+0.05 = 0.25; at rest it is 0.05.
			float length = (float)(lengthMul * Math.Pow(playerShipSpeed, 2) + 0.05f); //automatic length calc
			AbyssMath.ScaleOnlyY(nDust, length);
		}
	}

	/// <summary>
	/// A DustMgr.
	/// </summary>
	class DustMgr
	{
		private int dustCount;
		private Dust[] dust;
		private float xToY = 0;
		private int borderAndBuffer = 0;
		// One generator for all frames: new ones made in the same clock tick repeat each other
		private Random random = new Random();

		/// <summary>
		/// Constructor Method - Creates the DustManager, that manages the Dust.
		/// </summary>
		/// <param name="borderAndBuffer">Border + Buffer is the length of the left and right side of the currently viewing-rectangle.</param>
		/// <param name="dustCount">Number of dust particles.</param>
		/// <param name="playerStartPos">Start position of the player.</param>
		public DustMgr(int dustCount, int borderAndBuffer, Vector3D playerStartPos)
		{
			int x = 0;
			this.borderAndBuffer = borderAndBuffer;
			ComObj.dustMgr = this;

			// Aspect ratio widens the horizontal band, e.g. 800x600 with a border of 30 gives x
			// within about +-40 around the player.
			xToY = (float)ComObj.device.VideoDriver.ScreenSize.Width / (float)ComObj.device.VideoDriver.ScreenSize.Height;

			this.dustCount = dustCount;
			dust = new Dust[dustCount];
			for (x = 0; x <= dustCount - 1; x++)
			{
				// Width is 0.05 to 0.09; depth is 1 to 49 so dust sits at varied distances.
				dust[x] = new Dust(new Dimension2Df((float)random.Next(5, 10) / 100, 0.05f), 0, new Vector3D((float)random.Next((int)(-borderAndBuffer * xToY + playerStartPos.X), (int)(borderAndBuffer * xToY + playerStartPos.X)), (float)random.Next((int)(-borderAndBuffer + playerStartPos.Y), (int)(borderAndBuffer + playerStartPos.Y)), (float)random.Next(1, 50)));
			}
			ComObj.debugger.PrintDebugMsg(dustCount + " dustparticles created", 2);
		}

		/// <summary>
		/// Update - wraps the dust around the player ship and synchronizes it with the ship's flight direction and speed. Must be called every frame!
		/// </summary>
		/// <param name="flightDirection">Flight direction of the ship.</param>
		/// <param name="playerShipSpeed">Speed of the ship.</param>
		/// <param name="playerShipPos">Position of the ship.</param>
		public void Update(float flightDirection, float playerShipSpeed, Vector3D playerShipPos)
		{
			int x = 0;

			for (x = 0; x <= dustCount - 1; x++)
			{
				// Dust leaving one edge is moved to the opposite edge at a random place along it,
				// so the field stays around the player with a constant count.
				if (dust[x].Position.Y - (playerShipPos.Y + borderAndBuffer) > 0) //top
				{
					dust[x].Position = new Vector3D((float)random.Next((int)(-borderAndBuffer * xToY + playerShipPos.X), (int)(borderAndBuffer * xToY + playerShipPos.X)), -borderAndBuffer + playerShipPos.Y, dust[x].Position.Z); //top
				}

				else if(playerShipPos.Y - borderAndBuffer - dust[x].Position.Y> 0) //bottom
				{
					
					dust[x].Position = new Vector3D((float)random.Next((int)(-borderAndBuffer * xToY + playerShipPos.X), (int)(borderAndBuffer * xToY + playerShipPos.X)), borderAndBuffer + playerShipPos.Y , dust[x].Position.Z);//bottom
				}

				else if (playerShipPos.X - borderAndBuffer * xToY - dust[x].Position.X > 0) //left
				{

					dust[x].Position = new Vector3D(borderAndBuffer * xToY + playerShipPos.X, (float)random.Next(-borderAndBuffer + (int)playerShipPos.Y, borderAndBuffer + (int)playerShipPos.Y), dust[x].Position.Z); //left
				}

				else if (dust[x].Position.X - (playerShipPos.X + borderAndBuffer * xToY) > 0) //right
				{
					dust[x].Position = new Vector3D(-borderAndBuffer * xToY + playerShipPos.X, (float)random.Next(-borderAndBuffer + (int)playerShipPos.Y, borderAndBuffer + (int)playerShipPos.Y), dust[x].Position.Z);
				}
				// Adding a quarter turn lines the stretched Y axis up with the flight direction.
				dust[x].CenterRotation(flightDirection + ((float)(Math.PI / 2))); //synchonize cube rotation with flightdirection
				dust[x].Lenght(playerShipSpeed); //change size of dust particles (y)
			}
		}
	}
}
