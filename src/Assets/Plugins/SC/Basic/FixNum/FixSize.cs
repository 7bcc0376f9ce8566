/*
 * Read-only pair of Fix width and height, set only by the constructor; FixRect takes its width and
 * height from it.
 */
using System;
using DALRITRO.Basic.FixNum;

namespace Assets.Plugins.SC.Basic.FixNum
{
    [Serializable]
    public struct FixSize
    {
        private Fix _width;
        private Fix _height;

        public FixSize(Fix width, Fix height)
        {
            this._width = width;
            this._height = height;
        }

        public Fix Width
        {
            get { return this._width; }
        }

        public Fix Height
        {
            get { return this._height; }
        }
    }
}
