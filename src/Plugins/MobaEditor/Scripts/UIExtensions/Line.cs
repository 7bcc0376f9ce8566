/*
 * Describes the stream-vertex range of one text line, counting six vertices per character (two
 * triangles per quad).
 */
using UnityEngine;
using UnityEngine.UI;

namespace Plugins.MobaEditor.Scripts.UIExtensions
{
    public class Line
    {
        private int _startVertexIndex;
        private int _endVertexIndex;
        private int _vertexCount;

        public Line(int startVertexIndex, int length)
        {
            StartVertexIndex = startVertexIndex;
            // End index is inclusive: Line(12, 3) gives VertexCount 18 and EndVertexIndex 29.
            EndVertexIndex = length * 6 - 1 + startVertexIndex;
            VertexCount = length*6;
        }

        public int StartVertexIndex
        {
            get { return _startVertexIndex; }
            private set { _startVertexIndex = value; }
        }

        public int EndVertexIndex
        {
            get { return _endVertexIndex; }
            private set { _endVertexIndex = value; }
        }

        public int VertexCount
        {
            get { return _vertexCount; }
            private set { _vertexCount = value; }
        }
    }
}
