namespace Beldebex.Communication.Sessions
{
    /// <summary>
    /// 会话事件类型。
    /// </summary>
    public enum SessionEventType
    {
        /// <summary>
        /// 打开。
        /// </summary>
        Opened,
        /// <summary>
        /// 关闭。
        /// </summary>
        Closed,
        /// <summary>
        /// 添加。
        /// </summary>
        Added,
        /// <summary>
        /// 移除。
        /// </summary>
        Removed,
        /// <summary>
        /// 默认会话改变。
        /// </summary>
        DefaultSessionChanged,
        /// <summary>
        /// 不再是默认会话。
        /// </summary>
        DefaultSessionLeaved,
    }
}
