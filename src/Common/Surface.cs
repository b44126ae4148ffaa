/*
 * Wraps one textured, flat scene node in the game scene: a unit cube scaled to the given width and
 * height with almost no depth, drawn without lighting and with the texture's alpha channel, whose
 * position and rotation can be read and set.
 */
using IrrlichtNETCP;

namespace Common
{
    internal class Surface
    {

        #region attributes

        protected SceneNode nSurface = null;

        #endregion

        #region constructors

        /// <summary>
        /// ComObj.gameScene must exist before construction, because the node is added under it.
        /// </summary>
        public Surface(Dimension2Df size, int id, string texturePath, Vector3D surfacePos, string name)
        {
            // create surface with given settings
            nSurface = ComObj.device.SceneManager.AddCubeSceneNode(1.0f, ComObj.gameScene, id);
            // Width and height come from size; the Z scale of 0.0001 flattens the cube into a thin
            // plate.
            nSurface.Scale = new Vector3D(size.Width, size.Height, 0.0001f);
            nSurface.SetMaterialTexture(0, ComObj.device.VideoDriver.GetTexture(texturePath));
            nSurface.SetMaterialFlag(MaterialFlag.Lighting, false);
            nSurface.SetMaterialType(MaterialType.TransparentAlphaChannel);
            nSurface.Position = surfacePos;
            nSurface.Name = name;
        }

        #endregion

        #region properties

        public Vector3D Position
        {
            get { return nSurface.Position; }
            set { nSurface.Position = value; }
        }

        public Vector3D Rotation
        {
            get { return nSurface.Rotation; }
            set { nSurface.Rotation = value; }
        }

        #endregion

        #region methodes

        /// <summary>
        /// Compares with the node's Equals, so a node found elsewhere in the scene can be matched
        /// back to this surface.
        /// </summary>
        public bool IsEqualToNode(SceneNode node)
        {
            return nSurface.Equals(node);
        }

        /// <summary>
        /// Takes the surface's node out of the scene, for a surface that is not used again.
        /// </summary>
        public void Remove()
        {
            nSurface.Remove();
        }

        #endregion
    }
}
