namespace NetWork
{
    /// <summary>
    /// Reply codes by the number in their name; HttpRespCode holds the same numbers.
    /// </summary>
    public class ERROR_CODE
    {
        /// <summary>
        /// Each value equals the number in its name and matches the HttpRespCode of the same
        /// number, so a change here must be made in both.
        /// </summary>
        public const int C1000 = 1000;      //服务器错误
        public const int C1099 = 1099;      //签名错误
        public const int C1100 = 1100;      //AppVer 参数校验失败
        public const int C1119 = 1119;      //服务器维护中
        public const int C1128 = 1128;
        public const int C1129 = 1129;      //请求太快
        public const int C1130 = 1130;
        public const int C1200 = 1200;      //验证错误
        public const int C1203 = 1203;      //游戏签名验证错误
        public const int C1204 = 1204;      //游戏签名验证重放错误
        /// <summary>
        /// This range sits far above the server codes, so these request failures never share a
        /// number with a server reply.
        /// </summary>
        public const int C100000 = 100000;  //Request被Abort
        public const int C100001 = 100001;  //解压缩错误
        public const int C100002 = 100002;  //网络丢包，其他http请求失败
        public const int C100003 = 100003;  //Json解析错误
    }
}
