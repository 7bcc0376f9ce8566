/*
 * Pools EdgeData objects for reuse. getAEdgeData hands out an idle pooled object, or allocates a
 * new one and registers it in mAllDatas. recycleEdgeData marks every object ever allocated as idle
 * again, so every object handed out before that call will be handed out again later.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Plugins.FieldOfView.Scripts
{
    /** 
     * @ synopsis  扇形数据编码类EdgeData为一个容器，临时存储数据
     *				流程：
     *				1.getAEdgeData() 获取一个数据
     *				2.recycleEdgeData() 回收所有的数据
     */
    public class EdgeDataCache
    {
        private List<EdgeData> mAllDatas = new List<EdgeData>();
        private List<EdgeData> mInIdleDatas = new List<EdgeData>();
        public EdgeDataCache()
        {
        }
        /// <summary>
        /// Reused objects keep the field values they had before, so callers must overwrite every
        /// field. Idle objects are taken from the end of the idle list.
        /// </summary>
        public EdgeData getAEdgeData()
        {
            if (mInIdleDatas.Count == 0)
            {
                var content = new EdgeData();
                mAllDatas.Add(content);
                return content;
            }
            else
            {
                var content = mInIdleDatas.Last<EdgeData>();
                mInIdleDatas.RemoveAt(mInIdleDatas.Count - 1);
                return content;
            }
        }
        public void recycleEdgeData()
        {
            mInIdleDatas.Clear();
            for (int i = 0; i < mAllDatas.Count; ++i)
            {
                mInIdleDatas.Add(mAllDatas[i]);
            }
        }
    }
}
