/*
 * A mesh effect that adds horizontal spacing between the characters of a Text. The text is split
 * on '\n', and Line ranges are built assuming six stream vertices per character, with every line
 * except the last (a single line included) counting its newline. Each vertex is shifted right by
 * _textSpacing times its character index within its line, so first characters stay put. The
 * shifted stream vertices are written back into the VertexHelper's four-per-quad storage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Plugins.MobaEditor.Scripts.UIExtensions
{
    [AddComponentMenu("UI/Effects/TextSpacing")]
    public class TextSpacing : BaseMeshEffect
    {
        /// <summary>
        /// Extra offset added per character step, in local units.
        /// </summary>
        public float _textSpacing = 1;      //文字间距

		public override void ModifyMesh(VertexHelper vh)
		{
			if (!IsActive() || vh.currentVertCount == 0)
			{
				return;
			}
			Text text = GetComponent<Text>();

			if (text == null)
			{
				Debug.LogError("Missing Text component");
				return;
			}

			List<UIVertex> verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

            string[] lines = text.text.Split('\n');        //分行，因为scroll的AnchoredPosition设置会影响文字的间距，所以要单独计算每行的间距

            //初始化段落
            Line[] lineRanges = new Line[lines.Length];
            for (int i = 0; i < lineRanges.Length; i++)
            {
                if (i == 0)
                {
                    lineRanges[i] = new Line(0, lines[i].Length + 1);
                }
                else
                {
                    if (i > 0 && i < lineRanges.Length - 1)
                    {
                        lineRanges[i] = new Line(lineRanges[i - 1].EndVertexIndex + 1, lines[i].Length + 1);
                    }
                    else
                    {
                        lineRanges[i] = new Line(lineRanges[i - 1].EndVertexIndex + 1, lines[i].Length);
                    }
                }
 
            }
            //改变间距，累加x坐标
            UIVertex vert;
            for (int l = 0; l < lineRanges.Length; l++)
            {
                for (int v = lineRanges[l].StartVertexIndex + 6; v <= lineRanges[l].EndVertexIndex; v++)    //每行第一个字符的位置保持不变
                {
                    if (v < 0 || v >= verts.Count)
                    {
                        continue;
                    }

                    vert = verts[v];
                    // Integer division gives the character index within the line: v =
                    // StartVertexIndex + 13 is character 2, so it shifts by 2 × spacing.
                    vert.position += new Vector3(_textSpacing * ((v - lineRanges[l].StartVertexIndex) / 6), 0, 0);

                    verts[v] = vert;

                    //Know Issue:只能改动左下角起始的6个顶点，左上右下四个角的顶点  我们可以利用退化三角
                    if (v % 6 <= 2)
                    {
                        vh.SetUIVertex(vert, (v / 6) * 4 + v % 6);
                    }
                    if (v % 6 == 4)
                    {
                        vh.SetUIVertex(vert, (v / 6) * 4 + v % 6 - 1);
                    }
                }


            }
		}

    }
}
