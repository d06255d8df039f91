/*
 * Event data for server notifications: a text line tagged as either a tool message or server
 * output.
 */
namespace MCSGUI.Event
{
    /// <summary>
    /// 服务端事件处理委托
    /// </summary>
    public delegate void MCSEventHandler(object sender, MCSEvent e);

    /// <summary>
    /// 服务端事件
    /// </summary>
    public class MCSEvent
    {
        public enum EventType
        {
            EVENTMSG,//软件提示信息
            SERVERMSG//服务端输出信息
        }

        public string cmd;
        public EventType type;
        /// <summary>
        /// Only MCServer's stop event sets it; other events leave it 0.
        /// </summary>
        public int exitCode;

        public MCSEvent(string cmd, EventType type)
        {
            this.cmd = cmd;
            this.type = type;
        }
    }
}
