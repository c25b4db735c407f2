namespace rule
{
    //MsgTTaskLink.eState 的取值
    public static class TaskState
    {
        /// <summary>
        /// These values mirror MsgTTaskLink.eState and must match the server numbering.
        /// </summary>
        public const int Doing = 0;     //进行中
        public const int Complete = 1;  //可领取
        public const int Submit = 2;    //已领取
    }
}
