/*
 * Supplies the support point of a line segment: the endpoint further along the query direction,
 * chosen by the sign of the direction's dot product with the normalized start-to-end vector.
 */
namespace Assets.Plugins.Collision.GJK
{
    using UnityEngine;
    using DALRITRO.Basic.FixNum;
    public class GJKLineSupport : GJKSupport
    {
        FixVec3 mStart;
        FixVec3 mEnd;
        FixVec3 mDirection;

        public GJKLineSupport(FixVec3 start, FixVec3 end)
        {
            mStart = start;
            mEnd = end;
            mDirection = mEnd - mStart;
            mDirection = mDirection.Normalize();
        }
        public override FixVec3 support(FixVec3 direction)
        {
            // A zero dot product, meaning a direction perpendicular to the segment, falls through
            // to mStart.
            Fix dot = direction.Dot(mDirection);
            if (dot > 0)
            {
                return mEnd;
            } else
            {
                return mStart;
            }
        }
    }
} // end namespace
