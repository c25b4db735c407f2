namespace Assets.Scripts.Server
{
    /// <summary>
    /// 服务器列表中的一项（serverlist.xml 的 server 节点）
    /// </summary>
    public class ServerCfg
    {
        public int Id;
        public string Name;
        public string Host;
        public int Port;
        public int Status;
    }
}
