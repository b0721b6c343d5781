namespace UFIDA.BI.Portal.Common
{
    /// <summary>
    /// 门户上下文
    /// </summary>
    public class PortalContext
    {
        /// <summary>
        /// 门户用户名 暂不支持
        /// </summary>
        private string UserName
        {
            // The property is private and no member of this class reads or writes it, so it is not
            // visible from outside.
            get;
            set;
        }

        /// <summary>
        /// AppServer名字 暂不支持
        /// </summary>
        private string AppServerName
        {
            // The property is private, like UserName, so callers cannot set or read it.
            get;
            set;
        }
    }
}
