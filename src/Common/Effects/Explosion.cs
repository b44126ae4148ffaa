using System;
using Common;
using IrrlichtNETCP;
using System.Timers;

namespace Common.Effects
{
	/// <summary>
	/// Two-phase emitter: it emits until TTL elapses, then emits nothing for 3 seconds so particles
	/// fade, then removes itself.
	/// </summary>
	class Explosion
	{
		private ParticleSystemSceneNode nPS;
		private Timer timer;
		private int TTL;
		private bool phase2 = false;

		/// <summary>
		/// Sets minimum values of the Explosion
		/// <param name="position">Position of the emitter.</param>
		/// <param name="particleSize">Particle size, a <see cref="IrrlichtNETCP.Dimension2Df"/> value.</param>
		/// <param name="timeNeedToFadeOut">Time (in msec) which the particles should need to fade out completly.</param>
		/// <param name="texture">Texture for the particles.</param>
		/// <param name="box">Size of emitter (0-value is allowed - the emitter will then emitting particles from the center).</param>
		/// <param name="direction">Direction and Speed of Particle Emission.</param>
		/// <param name="minPPS">Minimum emitted particles per second.</param>
		/// <param name="maxPPS">Maximum emitted particles per second.</param>
		/// <param name="minSC">Minimal start color for emitted particles.</param>
		/// <param name="maxSC">Maximal start color for emitted particles.</param>
		/// <param name="minLT">Minimal lifetime which an particle could have (in msec).</param>
		/// <param name="maxLT">Maximal lifetime which an particle could have (in msec).</param>
		/// <param name="TTL">Time to live (livetime of the particle emitter in msec).</param>
		/// </summary>
		public void SetExplosion(Vector3D position, Dimension2Df particleSize, uint timeNeedToFadeOut, string texture, Box3D box, Vector3D direction, uint minPPS, uint maxPPS, Color minSC, Color maxSC, uint minLT, uint maxLT, int TTL)
		{
			//particle stuff
			nPS = ComObj.device.SceneManager.AddParticleSystemSceneNode(false, ComObj.gameScene, 0);
			nPS.ParticleSize = particleSize;
			nPS.Position = position;
			nPS.ID = 0;

			Color colorFadeout = new Color(0, 0, 0, 0);
			// Particles fade towards fully transparent black over timeNeedToFadeOut msec, which
			// works with the additive material below.
			ParticleAffector pAffectFadeOut = nPS.CreateFadeOutParticleAffector(colorFadeout, timeNeedToFadeOut); //create affector and set target color & fadeout timer
			nPS.AddAffector(pAffectFadeOut);
			// Only the local wrapper is released after adding it to the node.
			pAffectFadeOut.Dispose();

			nPS.SetMaterialFlag(MaterialFlag.Lighting, false);//turn off lightning
			nPS.SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture(texture));
			nPS.SetMaterialType(MaterialType.TransparentAddColor);

			this.SetEmitter(box, direction, minPPS, maxPPS, minSC, maxSC, minLT, maxLT);
			
			//timer stuff
			this.TTL = TTL;
			// Elapsed is raised on a pool thread and handed to the main cycle, which runs the
			// handler between frames. One tick a phase, so no later tick of phase 1 waits there.
			timer = new Timer(TTL);
			timer.SynchronizingObject = ComObj.timerEvents;
			timer.AutoReset = false;
			timer.Elapsed += new ElapsedEventHandler(this.OnTimerEvent);
			timer.Enabled = true;
		}

		/// <summary>
		/// First tick switches to phase 2 and stops emission; the second tick, 3000 msec later,
		/// removes the particles.
		/// </summary>
		private void OnTimerEvent(Object source, ElapsedEventArgs e)
		{
			if (!phase2) //if phase2 is off
			{
				phase2 = true; //turn it on
				timer.Interval = 3000; //3 seconds to fade out
				timer.Enabled = true;
				// A zero-rate emitter replaces the old one, so live particles keep fading while no
				// new ones spawn.
				SetEmitter(new Box3D(), new Vector3D(), 0, 0, new Color(0, 0, 0, 0), new Color(0, 0, 0, 0), 0, 0); //interrupt the emitter, fadeout
			}
			else //if phase2 is on
			{
				//clean stuff
				Dispose();
			}
		}

		/// <summary>
		/// <see cref="IrrlichtNETCP.ParticleSystemSceneNode.CreateBoxEmitter"/>.
		///<param name="box">Size of emitter (0-value is allowed - the emitter will then emitting particles from the center).</param>
		///<param name="direction">Direction and Speed of Particle Emission.</param>
		///<param name="minPPS">Minimum emitted particles per second.</param>
		///<param name="maxPPS">Maximum emitted particles per second.</param>
		///<param name="minSC">Minimal start color for emitted particles.</param>
		///<param name="maxSC">Maximal start color for emitted particles.</param>
		///<param name="minLT">Minimal lifetime which an particle could have (in msec).</param>
		///<param name="maxLT">Maximal lifetime which an particle could have (in msec).</param>
		/// </summary>
		public void SetEmitter(Box3D box, Vector3D direction, uint minPPS, uint maxPPS, Color minSC, Color maxSC, uint minLT, uint maxLT)
		{
			// Failures are only logged, so an explosion whose emitter fails stays silent instead
			// of throwing.
			try
			{
				//create particle emitter
				ParticleEmitter pEmitter = nPS.CreateBoxEmitter(box, direction, minPPS, maxPPS, minSC, maxSC, minLT, maxLT, 135); //create emitter for the particle explosion
				nPS.SetEmitter(pEmitter);
			}
			catch
			{
				ComObj.debugger.PrintDebugMsg("SetEmitter has caused an exeption", 2);
			}

		}

		/// <summary>
		/// Removes the particles and their node from the scene and stops the timer.
		/// </summary>
		public void Dispose()
		{
			try
			{
				// Dispose may run twice (from the timer and the finalizer); after the first run
				// nPS is null and the catch swallows the resulting exception.
				nPS.RemoveAll();
				nPS.Visible = false;
				nPS.Remove();
				timer.Dispose();
			}
			catch
			{
				ComObj.debugger.PrintDebugMsg("Explosion disposing has caused an exeption", 2);
			}
			nPS = null;
			timer = null;
			// The finalizer is not needed once cleanup has already run.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Calls Dispose() when the garbage collector calls this object for clean it.
		/// </summary>
		~Explosion()
		{
			Dispose();
		}
	}
}
