namespace NetWork{
    public class HttpRespCode
    {
        /// <summary>
        /// The transport codes reuse -1 to -4 with other meanings (InProgress and Queued are both
        /// -1), so a negative code alone cannot tell which set it came from.
        /// </summary>
        public const int InProgress         = -1;              //网络请求中（没有任何反应）,弱网络环境下，网关或者server，超过5秒没有进度返回则返回此值，相当于网关超时，这个不算错。本地模拟器上调试可能会有
        public const int ConnectionError    = -2;              //连接错误
        public const int ProtocolError      = -3;              //协议错误
        public const int DataProcessingError= -4;              //解码处理错误
		public const int Queued 			= -1;
		public const int Processing			= -2;
		public const int Initial			= -3;
		public const int Error				= -4;
		public const int Aborted			= -5;
		public const int ConnectionTimedOut	= -6;
		public const int TimedOut			= -7;

		
        /// <summary>
        /// 0 means success; server business codes start at 1000 and client-side failures start at
        /// 100000.
        /// </summary>
        public const int Succ = 0;

        /// <summary>
        /// 未知的服务器错误 （需要弹出 联系客服）
        /// </summary>
        public const int ServerError = 1000;                    //未知的服务器错误 需要弹出联系客服
        public const int SignError = 1099;   //签名错误
        public const int BonusNotEnough = 1102;
        public const int GemNotEnough = 1103;

        /// <summary>
        /// token 无效重新登录
        /// </summary>
        public const int ReLogin = 1100;


        /// <summary>
        /// abtest 请求没有邀请码? 需要弹出邀请码输入框
        /// </summary>
        public const int ReInvoteCode = 1113;
        
        /// <summary>
        /// 错误的邀请码  ? 需要弹出邀请码输入框 并提示邀请码错误
        /// </summary>
        public const int ErrorInvoteCode = 1114;
        
        /// <summary>
        /// 本月邀请次数上限
        /// </summary>
        public const int LimitInvoteTimes = 1142;
        /// <summary>
        /// 邀请码是自己 会跳到输入邀请码页面要求重新输入
        /// </summary>
        public const int SelfInvoteCode = 1143;
        /// <summary>
        /// 错误的输入码与自己码一致 会跳到输入邀请码页面要求重新输入
        /// </summary>
        public const int BothInvoteCode = 1144;

        public const int WithdrawCannotBeCancelled = 1119;
        
        
        public const int Withdrawaling = 1126;  //提现中

        #region 停服
        public const int WillStopServer = 1128;     //维护
        public const int ServerStopped = 1129;      //停服
        #endregion
        
        public const int Black = 1200;
        public const int Frozen = 1203;
        public const int NoAccount = 1204;

        /// <summary>
        /// 登陆人数达到上限，需弹窗提示，重进游戏
        /// </summary>
        public const int LimitLogin = 1130;
        /// <summary>
        /// 重复申请提现
        /// </summary>
        public const int RepeatWithdrawal = 1138;
        /// <summary>
        /// 活动结束
        /// </summary>
        public const int ActivityEnd = 1140;
        /// <summary>
        /// 进阶充值
        /// </summary>
        public const int ProgressionRecharge_ActivityEnd = 1145;
        
        /// <summary>
        /// 请求逻辑中出现了错误（返回的信息请在这个字段中查看）
        /// </summary>
        public const int CommonErrorCode = 20001;				//服务器业务逻辑中出现异常
        /// <summary>
        /// 服务器返回的解码失败
        /// </summary>
        public const int SerializeFail = 100000;				//SDK请求结果json解析出现问题（可能json为空）
        /// <summary>
        /// 服务器Gzip压缩的数据没有解压出来 
        /// </summary>
        public const int UnZipFail = 100001;
        /// <summary>
        /// BestHTTP服务返回的数据错误，例如超时，或者找不到域名.
        /// </summary>
        public const int BestHTTPError = 100002;						//HTTP访问失败，BestHTTP返回的错误例如空数据，超时，出错
        /// <summary>
        /// 新增加的扩充，用来迁移旧的代码
        /// </summary>
        public const int SerializeFailEx = 100003;				//客户端自定义的请求类解析出错

        /// <summary>
        /// Treats both the general activity-end code and the progression-recharge end code as the
        /// end of an activity.
        /// </summary>
        public static bool IsActivityEndCode(int _code)
        {
            return _code == ActivityEnd || _code == ProgressionRecharge_ActivityEnd;
        }
    }
}
