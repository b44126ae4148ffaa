/*
 * Wraps a flat textured scene node drawn with additive colour, which can be placed, rotated around
 * a centre point and stretched in length through the AbyssMath helpers.
 */
using IrrlichtNETCP;

namespace Ships
{
    internal class Jet
    {
        #region attributes

        private SceneNode nJet;

        #endregion

        #region constructors

        public Jet(Dimension2Df size, string texturePath)
        {
            // The node goes under ComObj.gameScene with id 0, so the game scene must exist first;
            // the Z scale of 0 flattens the unit cube to a plane.
            nJet = Common.ComObj.device.SceneManager.AddCubeSceneNode(1.0f, Common.ComObj.gameScene, 0);
            nJet.Scale = new Vector3D(size.Width, size.Height, 0);
            nJet.SetMaterialTexture(0, Common.ComObj.device.VideoDriver.GetTexture(texturePath));
            nJet.SetMaterialFlag(MaterialFlag.Lighting, false);
            nJet.SetMaterialType(MaterialType.TransparentAddColor);
        }

        #endregion

        #region properties

        public Vector3D Position
        {
            get { return nJet.Position; }
            set { nJet.Position = value; }
        }

        public Vector3D Rotation
        {
            get { return nJet.Rotation; }
            set { nJet.Rotation = value; }
        }

        #endregion

        #region methodes

        /// <summary>
        /// Only centerRotationZ is converted from degrees to radians before the call; jetRotationZ
        /// is passed on unchanged.
        /// </summary>
        public void CenterRotation(Vector2D center, float centerRotationZ, float jetRotationZ)
        {
            Common.AbyssMath.CenterRotation(nJet, center, Common.AbyssMath.DegToRad(centerRotationZ), jetRotationZ);
        }

        public void SetLenght(float newLen)
        {
            Common.AbyssMath.ScaleOnlyY(nJet, newLen);
        }

        #endregion
    }
}
