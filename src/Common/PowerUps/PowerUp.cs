/*
 * A collectible power-up sprite with a limited lifetime. SetReady makes it visible, records its
 * type and starts the timer. Kill, called either when the timer fires or when it is picked up,
 * hides the node and clears IsAlive so that PowerUpMgr later removes it.
 */
using System;
using Common;
using IrrlichtNETCP;
using System.Timers;

namespace Common.PowerUps
{
    /// <summary>
    /// Power-Ups für den Spieler
    /// </summary>
    class PowerUp : Surface
    {

        private PowerUpType powUpType;
        private bool isAlive = true;

        /// <summary>
        /// System.Timers fires on a thread-pool thread; the main cycle runs Kill between frames.
        /// </summary>
        private Timer timer = new Timer();

        /// <summary>
        /// The timer is only wired here; it does not run until SetReady enables it.
        /// </summary>
        public PowerUp(PowerUpType type, Dimension2Df size, int id, String texturePath, Vector3D PowerUpPos, String name)
            : base(size, id, texturePath, PowerUpPos, name)
        {
            powUpType = type;
            timer.SynchronizingObject = ComObj.timerEvents;
            timer.Elapsed += new ElapsedEventHandler(OnTimerEvent);
        }

        private void OnTimerEvent(Object source, ElapsedEventArgs e)
        {
           Kill();
        }

        public bool IsAlive
        {
            get { return isAlive; } 
        }
        
        /// <summary>
        /// The interval is in milliseconds, as used by System.Timers.Timer, and the call also
        /// resets the type and revives a killed power-up.
        /// </summary>
        public void SetReady(double interval, PowerUpType type)
        {
            isAlive = true;
            timer.Interval = interval;
            powUpType = type;
            nSurface.Visible = true;
            timer.Enabled = true;
        }

        public void Kill()
        {
            timer.Enabled = false;
            nSurface.Visible = false;            
            isAlive = false;
        }

        public PowerUpType PowUpType
        {
            get { return powUpType; }
        }
            
    }
}
