namespace Assets.Plugins.Collision.GJK
{
    using UnityEngine;
    using DALRITRO.Basic.FixNum;

    /// <summary>
    /// Support base class. Sub-classes provide the support function for
    /// specific shapes such as cylinders, line segments and convex polyhedra.
    /// </summary>
    /// <remarks>
    /// This is the most basic support class. It is also the default support
    /// which contains an empty support function. This class is to be inherited
    /// </remarks>
    public class GJKSupport
    {
        /// <summary>
        /// Returns the support vertex.
        /// </summary>
        /// <param name="direction">The direction to support</param>
        /// <returns>The vertex support (vertex furthest away in given direction)</returns>
        public virtual FixVec3 support(FixVec3 direction)
        {
            // The default support is the origin for every direction, so a plain GJKSupport behaves
            // as a single point at zero. The default updatePosition does nothing. The line and
            // polyhedron supports do not override it, so their vertices never move.
            return FixVec3.Zero;
        }

        /// <summary>
        /// Updates the 'position' of any object supported by the sub-classes. Useful if we don't want to create
        /// a new GJKSupport object every frame, and instead want to re-use the old one
        /// </summary>
        /// <param name="poisition">The desired new position of this object</param>
        public virtual void updatePosition(FixVec2 poisition)
        {
        }
    }
} // end namespace
