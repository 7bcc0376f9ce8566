namespace Assets.Plugins.Collision.GJK
{
    using UnityEngine;
    using DALRITRO.Basic.FixNum;  
    /// <summary>
    /// Support for a cylinder. 
    /// Cylinder is oriented around UnitY at center of geometry
    /// </summary>
    public class GJKCylinderSupport : GJKSupport
    {
        /// <summary>
        /// The cylinder position with reference to the world at the very end. (Without the cylinder
        /// height added).
        /// </summary>
        /// <value>The bottom position.</value>
        FixVec3 mBottomPosition;

        /// <summary>
        /// Shares X and Z with the bottom cap but sits at Y = height. The support function picks
        /// between the two caps.
        /// </summary>
        FixVec3 mTopPosition;
        /// <summary>
        /// The radius of the cylinder.
        /// </summary>
        /// <value>The radius.</value>
        Fix mRadius;

        /// <summary>
        /// Initializes a new instance of the <see cref="Assets.Plugins.Collision.GJK.GJKCylinderSupport"/> class.
        /// </summary>
        /// <param name="center">The center of this cylinder.</param>
        /// <param name="radius">The radius of this cylinder.</param>
        /// <param name="height">Height of this cylinder.</param>
        public GJKCylinderSupport(FixVec2 center, Fix radius, Fix height)
        {
            //Transform the vector2 in object space into a vector3 for writing simply sake
            mBottomPosition = new FixVec3(center.x, 0, center.y);
            // The base lies at Y = 0 and the top at Y = height, so the shape spans 0 to height
            // along Y.
            mTopPosition = new FixVec3(center.x, height, center.y);

            mRadius = radius;
        }

        public override void updatePosition(FixVec2 poisition)
        {
            //Transform the vector2 in object space into a vector3 for writing simply sake
            mBottomPosition.X = poisition.x;
            // Only X and Z move. Each cap keeps its Y, so the height is never changed after
            // construction.
            mBottomPosition.Z = poisition.y;

            mTopPosition.X = poisition.x;
            mTopPosition.Z = poisition.y;

        }


        public override FixVec3 support(FixVec3 direction)
        {
            //Project the vector in the direction of the object. This essentially
            //mimics the operations done in GJKPolyhedronSupport.support. Where the 
            //dot product is computed for each vertex and the vertex with the largest
            //dot product is kept. In this case, we compute the dot product off the
            //direction with the three locations that matter for the cylinder. The top 
            //face, bottom face, and 'edge' of the cylinder
            
            FixVec3 baseDir = direction - FixVec3.UnitY.Dot(direction) * FixVec3.UnitY;
            //Determine which face of the cylinder to use
            FixVec3 objLocation = mBottomPosition;
            // A horizontal direction (dot exactly zero) keeps the bottom cap. Both caps are
            // equally far along it.
            if (FixVec3.UnitY.Dot(direction) > 0)
            {
                objLocation = mTopPosition;
            }

            // baseDir is the horizontal part of direction. It is zero for a purely vertical or
            // zero direction, where normalising is not possible. Example: direction (3, 4, 0)
            // gives baseDir (3, 0, 0), unit (1, 0, 0), so the result is the top cap + (radius, 0,
            // 0).
            if (baseDir != FixVec3.Zero)
            {
                //If not exactly normal aligned move to edge on base
                return objLocation + mRadius * baseDir.Normalize();
            }
            else
            {
                //The direction is UnitY so return the appropriate cylinder position
                //(top or bottom .. whichever was closer in dot product)
                return objLocation;
            }
        }
    }
} // end namespace
