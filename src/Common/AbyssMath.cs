using System;
using IrrlichtNETCP;

namespace Common
{
    /// <summary>
    /// A class for usefull mathematical functions, which is not defined in Irrlicht .NET Wrapper
    /// </summary>
    class AbyssMath
    {
        /// <summary>
        /// Scales only the Y axis of a scenenode. X axis will be recorrected to look like no scale changeing
        /// </summary>
        /// <param name="node">Node to scale</param>
        /// <param name="newScaleY">New Y scale</param>
        public static void ScaleOnlyY(SceneNode node, float newScaleY)
        {
            // Difference between the new and old Y scale; half of it moves the node along its own
            // axis.
            float scaleY = newScaleY - node.Scale.Y;

            node.Scale = new Vector3D(node.Scale.X, newScaleY, node.Scale.Z);

            // Shifts the node along its rotation minus 90 degrees, so one end seems to stay in
            // place while it grows. E.g. rotation 90 and a scale change of 2 gives a shift of (1,
            // 0).
            node.Position += new Vector3D((float)Math.Cos(DegToRad(node.Rotation.Z - 90)) * (scaleY / 2), (float)Math.Sin(DegToRad(node.Rotation.Z - 90)) * (scaleY / 2), 0);
        }
        /// <summary>
        /// Rotates the scenenode around a center
        /// </summary>
        /// <param name="node">Node to rotate</param>
        /// <param name="center">center</param>
        /// <param name="angle">angle to rotate (around center). In RAD</param>
        public static void CenterRotation(SceneNode node, Vector2D center, float angle)
        {
            // The current distance to the center is kept; only the angle is replaced. The angle is
            // absolute, not added to the current one.
            Vector2D offset = new Vector2D(node.Position.X - center.X, node.Position.Y - center.Y);

            node.Rotation = new Vector3D(node.Rotation.X, node.Rotation.Y, RadToDeg(angle));
            
            node.Position = new Vector3D((float)Math.Cos(angle) * offset.Length + center.X, (float)Math.Sin(angle) * offset.Length + center.Y, node.Position.Z);
        }
        /// <summary>
        /// Rotates the scenenode once around the center and one rotation around itselfs
        /// </summary>
        /// <param name="node">Node to center</param>
        /// <param name="center">a center</param>
        /// <param name="centerAngle">angle to rotate the node around the center</param>
        /// <param name="nodeAngle">angle to rotate around the node itselfs</param>
        public static void CenterRotation(SceneNode node, Vector2D center, float centerAngle, float nodeAngle)
        {
            Vector2D offset = new Vector2D(node.Position.X - center.X, node.Position.Y - center.Y);

            // The node faces the sum of both angles, so its own spin is relative to its orbit
            // position.
            node.Rotation = new Vector3D(node.Rotation.X, node.Rotation.Y, RadToDeg(nodeAngle + centerAngle));

            node.Position = new Vector3D((float)Math.Cos(centerAngle) * offset.Length + center.X, (float)Math.Sin(centerAngle) * offset.Length + center.Y, node.Position.Z);
        }

        /// <summary>
        /// converts a angle in degree to radian
        /// </summary>
        /// <param name="degree">angle in degree</param>
        /// <returns>radian, convertert from degree</returns>
        public static float DegToRad(float degree)
        {
            return (float)(degree * Math.PI / 180);
        }
        /// <summary>
        /// converts a angle in radian to degree
        /// </summary>
        /// <param name="radian">angle in radian</param>
        /// <returns>degree, convertert from radian</returns>
        public static float RadToDeg(float radian)
        {
            return (float)(radian * (180 / Math.PI));
        }

    }
}
