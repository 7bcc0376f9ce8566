using System;
using DALRITRO.Basic.FixNum;

namespace Assets.Plugins.SC.Basic.FixNum
{
    /// <summary>
    /// Axis-aligned rectangle in map space: (X, Y) is the minimum corner, Right and TOP the
    /// maximum edges.
    /// </summary>
    [Serializable]
    public struct FixRect
    {
        private Fix _x;
        private Fix _y;
        private Fix _width;
        private Fix _height;

        public static readonly FixRect Empty = new FixRect(Fix.Zero, Fix.Zero, Fix.Zero, Fix.Zero);

        public FixRect(Fix x, Fix y, Fix width, Fix height)
        {
            this._x = x;
            this._y = y;
            this._width = width;
            this._height = height;
        }

        public FixRect(FixVec2 location, FixSize size)
        {
            this._x = location.X;
            this._y = location.Y;
            this._width = size.Width;
            this._height = size.Height;
        }

        public Fix X
        {
            get { return this._x; }
            set { this._x = value; }
        }

        public Fix Y
        {
            get { return this._y; }
            set { this._y = value; }
        }

        public Fix Width
        {
            get { return this._width; }
            set { this._width = value; }
        }

        public Fix Height
        {
            get { return this._height; }
            set { this._height = value; }
        }

        public Fix Right
        {
            get { return this._x + this._width; }
        }

        public Fix TOP
        {
            get { return this._y + this._height; }
        }

        /// <summary>
        /// True when the overlap has positive area; rects that only share an edge or a corner do
        /// not intersect.
        /// </summary>
        public bool IntersectsWith(FixRect rect)
        {
            return rect.X < this.Right && this.X < rect.Right && rect.Y < this.TOP && this.Y < rect.TOP;
        }

        public override string ToString()
        {
            return string.Format("{{X={0}, Y={1}, Width={2}, Height={3}}}", this._x, this._y, this._width,
                this._height);
        }
    }
}
