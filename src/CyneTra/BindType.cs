namespace CyneTra
{
    /// <summary>
    /// 绑定类型: follow snaps to the target once; bone binds to the target's bone found by name.
    /// </summary>
    public enum BindType
    {
        follow,
        bone,
    }
}
