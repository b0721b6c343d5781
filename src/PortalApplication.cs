/*
 * Static bridge between document code and the portal host, backed by one private instance that
 * holds the user code, a shared context dictionary and the page navigator. Commands travel over
 * OnReceiveCommand: ExecuteCommand and PortalCommandArgs.Send dispatch to each subscriber in turn.
 * Dialogs, busy indicators, status text, the subject bar, and save or publish requests instead
 * become a request name plus an argument array, raised on UtilMethodEvent for the host to
 * interpret. NavigatePage forwards to whatever IDocumentNavigator the host assigned, and Reset
 * drops all event subscribers.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;

namespace UFIDA.BI.Portal.Common
{
    /// <summary>
    /// 与门户的桥梁，用于从门户获取相关设置，订阅授权码相关的事件，以及通知门户相关事项。
    /// </summary>
    public class PortalApplication
    {
        /// <summary>
        /// Const Class Instance.
        /// </summary>
        private static readonly PortalApplication instance = new PortalApplication();

        /// <summary>
        /// 用户编码
        /// </summary>
        public static string UserCode
        {
            get
            {
                return instance._userCode;
            }
            set
            {
                instance._userCode = value;
            }
        }

        /// <summary>
        /// 门户上下文
        /// </summary>
        public static Dictionary<string, object> Context
        {
            get
            {
                return instance._context;
            }
        }

        /// <summary>
        /// Starts empty rather than null, so UserCode reads as an empty string until the portal
        /// assigns it.
        /// </summary>
        internal string _userCode = string.Empty;
        /// <summary>
        /// Created once and never replaced, so every caller of Context shares and mutates the same
        /// dictionary.
        /// </summary>
        internal Dictionary<string, object> _context = new Dictionary<string, object>(); 

        //Root Modules
        IDocumentNavigator PortalDocumentNavigator = null;

        /// <summary>
        /// Private so the static instance is the only one; every public member is static and
        /// forwards to it.
        /// </summary>
        private PortalApplication()
        {

        }

        /// <summary>
        /// 重置门户购建中，保证每次只用获取一次门户的操作接口
        /// </summary>
        public static void Reset()
        {
            instance.ResetInner();
        }

        /// <summary>
        /// Clears all subscribers of both static events, including handlers added by DocumentLoader
        /// constructors, so those loaders stop receiving commands until something subscribes again.
        /// The navigator, user code and context are kept.
        /// </summary>
        private void ResetInner()
        {
            _onMessageCommand = null;
            _onUtilMethod = null;
        }

        #region 通知BI门户命令
        /// <summary>
        /// 向BI门户发送一消息。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="commandId"></param>
        public static void ExecuteCommand(object source, string commandId)
        {
            // Subscribers receive a fresh args object whose Parameters dictionary is empty.
            InvokeMessage(source, new PortalCommandArgs(commandId));
        }

        /// <summary>
        /// 向BI门户发送一消息。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="args"></param>
        public static void ExecuteCommand(object source, PortalCommandArgs args)
        {
            InvokeMessage(source, args);
        }

        /// <summary>
        /// 向BI门户发送一消息。
        /// </summary>
        /// <param name="source"></param>
        /// <param name="commandId"></param>
        public static void ExecuteCommand(string commandId, params object[] args)
        {
            // Unlike the other overloads, this one rejects a null or empty command id.
            if (string.IsNullOrEmpty(commandId))
                throw new ArgumentNullException("commandId");
            PortalCommandArgs arg = new PortalCommandArgs(commandId);
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    // Parameters are keyed by position: ExecuteCommand("Refresh", a, b) yields key
                    // "0" for a and key "1" for b. A null args array leaves the dictionary empty.
                    arg.Parameters[i.ToString()] = args[i];
                }
            }

            // Subscribers always see a null sender for this overload.
            InvokeMessage(null, arg);
        }
        #endregion

        #region 响应BI门户命令
        //For Command
        private static EventHandler<PortalCommandArgs> _onMessageCommand = null;

        /// <summary>
        /// 响应门户的命令。
        /// </summary>
        public static event EventHandler<PortalCommandArgs> OnReceiveCommand
        {
            add
            {
                // Lock-free add: the handler is combined into the value just read and published
                // only if the field still holds that value. If another thread changed the field
                // meanwhile, CompareExchange returns the newer value and the loop retries with it,
                // so a concurrent subscription is not lost.
                EventHandler<PortalCommandArgs> expected;
                EventHandler<PortalCommandArgs> current = _onMessageCommand;
                do
                {
                    expected = current;
                    EventHandler<PortalCommandArgs> updated = (EventHandler<PortalCommandArgs>)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _onMessageCommand, updated, expected);
                } while (current != expected);
            }
            remove
            {
                EventHandler<PortalCommandArgs> expected;
                EventHandler<PortalCommandArgs> current = _onMessageCommand;
                do
                {
                    expected = current;
                    // Removing a handler that is not subscribed leaves the list unchanged, because
                    // Delegate.Remove then returns its first argument.
                    EventHandler<PortalCommandArgs> updated = (EventHandler<PortalCommandArgs>)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _onMessageCommand, updated, expected);
                } while (current != expected);
            }
        }

        /// <summary>
        /// If one handler throws, the handlers after it in the invocation list still receive this
        /// command.
        /// </summary>
        private static void InvokeMessage(object sender, PortalCommandArgs arg)
        {
            //执行订阅事件
            EventHandler<PortalCommandArgs> handlers = _onMessageCommand;
            // The field is read once into a local, so subscriptions added or dropped while
            // handlers run affect only later commands.
            if (handlers != null)
            {
                foreach (EventHandler<PortalCommandArgs> handler in handlers.GetInvocationList())
                {
                    try
                    {
                        handler.Invoke(sender, arg);
                    }
                    catch (Exception ex)
                    {
                        // The failure is reported through the utility event with the command id in
                        // the title. If nothing subscribes to UtilMethodEvent, the exception is
                        // dropped without any report.
                        ShowMessageBox(ex.ToString(), "在响应消息“" + arg.CommandId + "”时发生了未处理的异常：");
                    }
                }
            }
        }
        #endregion

        #region 文档相关的管理
        /// <summary>
        /// 页面导航器
        /// </summary>
        public static IDocumentNavigator DocumentNavigator
        {
            get
            {
                // Assigned by the host; NavigatePage reads it on every call.
                return instance.PortalDocumentNavigator;
            }
            set
            {
                instance.PortalDocumentNavigator = value;
            }
        }

        /// <summary>
        /// 导航到一个文档界面中
        /// </summary>
        /// <param name="documentId"></param>
        /// <param name="caption"></param>
        /// <param name="element"></param>
        /// <param name="self"></param>
        public static void NavigatePage(string documentId,string caption, UIElement element, bool self = false)
        {
            // DocumentNavigator must be assigned before this is called. The flag is passed
            // unchanged as the navigator's fourth argument.
            instance.PortalDocumentNavigator.NavigatePage(documentId, caption, element, self);
        }
        #endregion

        #region 使用工具方法
        //For SimpleMethodCall
        /// <summary>
        /// 一个通用方法委托。
        /// </summary>
        /// <param name="arg"></param>
        public delegate void PortalMethod(string message, params object[] args);

        /// <summary>
        /// Single channel for all utility requests. The first argument names the request, such as
        /// "ShowMessageBox", and the array holds its arguments in the order each wrapper below
        /// builds them.
        /// </summary>
        static PortalMethod _onUtilMethod = null;

        /// <summary>
        /// 响应通知工具类请求。
        /// </summary>
        public static event PortalMethod UtilMethodEvent
        {
            add
            {
                PortalMethod expected;
                PortalMethod current = _onUtilMethod;
                do
                {
                    expected = current;
                    PortalMethod updated = (PortalMethod)Delegate.Combine(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _onUtilMethod, updated, expected);
                } while (current != expected);
            }
            remove
            {
                PortalMethod expected;
                PortalMethod current = _onUtilMethod;
                do
                {
                    expected = current;
                    PortalMethod updated = (PortalMethod)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _onUtilMethod, updated, expected);
                } while (current != expected);
            }
        }

        /// <summary>
        /// 显示一个消息对话框。
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="onClosed"></param>
        public static void ShowMessageBox(string message, string title = null, Action onClosed = null)
        {
            // A null title or onClosed still occupies an array slot, so the handler always
            // receives three arguments, at indexes 0 to 2.
            InvokeUtilEvent("ShowMessageBox", new object[] { message, title, onClosed });
        }

        /// <summary>
        /// 显示一个确认对话框
        /// </summary>
        /// <param name="message"></param>
        /// <param name="title"></param>
        /// <param name="onClosed"></param>
        public static void ShowConfirm(string message, string title = null, Action<bool?> onClosed = null)
        {
            InvokeUtilEvent("ShowConfirm", new object[] { message, title, onClosed });
        }

        /// <summary>
        /// 显示一个忙碌对话框。
        /// </summary>
        /// <param name="message"></param>
        public static void ShowBusying(string message = null)
        {
            InvokeUtilEvent("ShowBusying", new object[] { message });
        }

        /// <summary>
        /// 隐藏忙碌的对话框。
        /// </summary>
        public static void HideBusying()
        {
            // With no extra arguments, the handler receives an empty array, not null.
            InvokeUtilEvent("HideBusying");
        }
        
        /// <summary>
        /// 在状态栏上显示文本
        /// </summary>
        /// <param name="text"></param>
        public static void ShowStatusText(string text)
        {
            InvokeUtilEvent("ShowStatusText", new object[] { text });
        }

        /// <summary>
        /// 显示主题栏
        /// </summary>
        public static void ShowSubjectBar()
        {
            InvokeUtilEvent("ShowSubjectBar");
        }

        /// <summary>
        /// 隐藏主题栏
        /// </summary>
        public static void HideSubjectBar()
        {
            InvokeUtilEvent("HideSubjectBar");
        }

        private static void InvokeUtilEvent(string message, params object[] args)
        {
            // With no subscriber, every utility call does nothing. Exceptions thrown by
            // subscribers are not caught here and reach the caller.
            if (_onUtilMethod != null)
                _onUtilMethod.Invoke(message, args);
        }
        #endregion

        #region 发送文档相关操作

        public static void SavingDocument(PortalDocumentArgs arg, Action<PortalDocumentArgs> callback)
        {
            // The handler gets the document args at index 0 and the callback at index 1. The
            // callback is not invoked here; calling it is left to the handler.
            InvokeUtilEvent("OnSaving", arg, callback);
        }

        public static void PublishMobileDocument(PortalDocumentArgs arg, Action callback)
        {
            // Same layout as SavingDocument: document args first, then the callback.
            InvokeUtilEvent("OnPublishMobil", arg, callback);
        }
        #endregion
    }
}
