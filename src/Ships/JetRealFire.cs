/*
 * Drives a particle-system scene node whose particles fade to a target colour over a set time. The
 * constructor creates the node under the game scene, attaches the fade affector and stores the
 * emitter settings. SetEmitter then builds a new box emitter from those settings on each call,
 * pointing the particle drift along a given angle and stretching drift and lifetimes with the
 * ship's speed.
 */
using System;

using Common;
using IrrlichtNETCP;

namespace Ships
{
    internal class JetRealFire
    {
        #region attributes

        private ParticleSystemSceneNode nPS;

        /// <summary>
        /// Emitter settings kept for SetEmitter, which rebuilds the emitter from them on every
        /// call.
        /// </summary>
        private Box3D box;

        private uint minPPS;
        private uint maxPPS;
        private int maxAngleDegrees;

        private Color minSC;
        private Color maxSC;

        #endregion

        #region constructors

        public JetRealFire(IrrlichtDevice device, Dimension2Df particleSize, Box3D box, uint minPPS,
            uint maxPPS, Color minSC, Color maxSC, int maxAngleDegrees, Color targetColor,
            uint timeNeedToFadeOut, string texture)
        {
            // The false argument asks for no default emitter, so particles only appear after the
            // first SetEmitter call.
            nPS = device.SceneManager.AddParticleSystemSceneNode(false, Common.ComObj.gameScene, 0);

            nPS.ParticleSize = particleSize;
            this.box = box;
            this.minPPS = minPPS;
            this.maxPPS = maxPPS;
            this.minSC = minSC;
            this.maxSC = maxSC;
            this.maxAngleDegrees = maxAngleDegrees;

            using (ParticleAffector fadeParticle = nPS.CreateFadeOutParticleAffector(targetColor, timeNeedToFadeOut))
                nPS.AddAffector(fadeParticle);

            nPS.SetMaterialFlag(MaterialFlag.Lighting, false);
            nPS.SetMaterialTexture(0, device.VideoDriver.GetTexture(texture));
            nPS.SetMaterialType(MaterialType.TransparentVertexAlpha);
        }

        #endregion

        #region properties

        public Vector3D Position
        {
            get { return nPS.Position; }
            set { nPS.Position = value; }
        }

        public Vector3D Rotation
        {
            get { return nPS.Rotation; }
            set { nPS.Rotation = value; }
        }
     
        public SceneNode SceneNodePS
        {
            get { return nPS; }
        }

        #endregion

        #region methodes

        /// <summary>
        /// angle is in radians, since it goes straight into Math.Cos and Math.Sin. Drift distance
        /// and lifetimes grow with the square of shipSpeed: at 0 they are 0.02 and 50 to 100, at 50
        /// they are 0.03 and 100 to 200, and at 100 they are 0.06 and 250 to 560. Any positive
        /// speed uses the formula, so speed 1 gives lifetimes of 50 to 80.
        /// </summary>
        public void SetEmitter(float angle, float shipSpeed)
        {
            float distance          =  0.02F;
            uint currMinLifeTime    =  50;
            uint currMaxLifeTime    =  100;

            // increase values of the particle system
            if(shipSpeed > 0)
            {
                distance          =  (float)  ( 0.000004F * Math.Pow(shipSpeed,2) + 0.02F );
                currMinLifeTime   =  (uint)   ( 0.02F * Math.Pow(shipSpeed,2) + 50 );
                currMaxLifeTime   =  (uint)   ( 0.048F * Math.Pow(shipSpeed,2) + 80 );
            }

            Vector3D dir = new Vector3D((float)(Math.Cos(angle) * distance),
                                        (float)(Math.Sin(angle) * distance),
                                         0);

            // Each call replaces the node's emitter with a fresh one, and the local wrapper is
            // disposed after it is set.
            using (ParticleEmitter particleEmitter = nPS.CreateBoxEmitter
                (box,
                dir,
                minPPS,
                maxPPS,
                minSC,
                maxSC,
                currMinLifeTime,
                currMaxLifeTime,
                maxAngleDegrees
                ))
            nPS.SetEmitter(particleEmitter);
        }

        #endregion
    }
}
