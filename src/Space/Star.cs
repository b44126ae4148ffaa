/*
 * Wraps one billboard scene node in the game scene, a textured quad that faces the camera, drawn
 * without lighting and with additive colour, whose position can be read and set so that StarMgr
 * can place and relocate it.
 */
using IrrlichtNETCP;

namespace Space
{
    internal class Star
    {

        #region attributes

        // variable declaration
        private SceneNode nStar = null;

        #endregion

        #region constructors

        /// <summary>
        /// ComObj.gameScene must exist first, since the node is added under it.
        /// </summary>
        public Star(Dimension2Df size, string texturePath, Vector3D starPos, string name)
        {
            // create star with given settings
            nStar = Common.ComObj.device.SceneManager.AddBillboardSceneNode(Common.ComObj.gameScene, size, 0);
            nStar.SetMaterialTexture(0, Common.ComObj.device.VideoDriver.GetTexture(texturePath));
            nStar.SetMaterialFlag(MaterialFlag.Lighting, false);
            nStar.SetMaterialType(MaterialType.TransparentAddColor);
            nStar.Position = starPos;
            nStar.Name = name;
        }

        #endregion

        #region properties

        public Vector3D Position
        {
            get { return nStar.Position; }
            set { nStar.Position = value; }
        }

        #endregion
    }
}
