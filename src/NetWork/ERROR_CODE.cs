namespace NetWork
{
    /// <summary>
    /// Reply codes by number; the same numbers as HttpRespCode.
    /// </summary>
    public class ERROR_CODE
    {
        public const int C1000 = HttpRespCode.ServerError;
        public const int C1099 = HttpRespCode.SignError;
        public const int C1100 = HttpRespCode.ReLogin;
        public const int C1119 = HttpRespCode.WithdrawCannotBeCancelled;
        public const int C1128 = HttpRespCode.WillStopServer;
        public const int C1129 = HttpRespCode.ServerStopped;
        public const int C1130 = HttpRespCode.LimitLogin;
        public const int C1200 = HttpRespCode.Black;
        public const int C1203 = HttpRespCode.Frozen;
        public const int C1204 = HttpRespCode.NoAccount;
        public const int C100000 = HttpRespCode.SerializeFail;
        public const int C100001 = HttpRespCode.UnZipFail;
        public const int C100002 = HttpRespCode.BestHTTPError;
        public const int C100003 = HttpRespCode.SerializeFailEx;
    }
}
