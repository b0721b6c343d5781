/*
 * Carries a command id and named parameters to every OnReceiveCommand subscriber. Send dispatches
 * this same object, so all subscribers read and may change one shared Parameters dictionary.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace UFIDA.BI.Portal.Common
{
    /// <summary>
    /// 通知BI门户的命令，可以传递多个参数。
    /// </summary>
    public class PortalCommandArgs : EventArgs
    {
        /// <summary>
        /// 命令ID
        /// </summary>
        public string CommandId { get; set; }


        /// <summary>
        /// 参数集合
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; }


        /// <summary>
        /// 构造PortalCommandArgs实例
        /// </summary>
        /// <param name="commandId">消息Id</param>
        public PortalCommandArgs(string commandId)
        {
            this.CommandId = commandId;
            // Starts empty so callers can add entries without a null check. The positional
            // ExecuteCommand overload fills it with keys "0", "1" and so on.
            this.Parameters = new Dictionary<string, object>();
        }

        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="sender"></param>
        public void Send(object sender)
        {
            PortalApplication.ExecuteCommand(sender, this);
        }
    }
}
