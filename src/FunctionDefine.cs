/*
 * A Unity singleton component that holds payment, message and support settings set in the
 * Inspector, and sets up per-device state when it wakes. On wake it requests any of two Android
 * permissions not yet granted, seeds the server time with the device clock, then loads a saved
 * user id from PlayerPrefs or makes and saves a new random one. Charge results are passed to
 * subscribers through two events that carry the commodity.
 */
using UnityEngine;
using NetWork;
using UnityEngine.Android;

/**
 * 
 * 功能定义
 * Date:2021/8/13
 * 
 */
public class FunctionDefine : InstanceMonoBase<FunctionDefine>
{
    /// <summary>
    /// 充值完成
    /// </summary>
    public event CallbackDef.OnCallBackParams1_Commodity chargeSuccessCallBackParams1;

    /// <summary>
    /// 充值失败
    /// </summary>
    public event CallbackDef.OnCallBackParams1_Commodity chargeFailCallBackParams1;

    [SerializeField, Header("充值中心域名")]
    public string payCenterUrl;

    [SerializeField, Header("充值中心 app key")]
    public string payCenterAppKey;

    [SerializeField, Header("充值中心 app secret")]
    public string payCenterAppSecret;

    [SerializeField, Header("开启消息加密")]
    public bool isOpenMessageEncrypt;

    [SerializeField, Header("消息加密key")]
    public string messageEncryptKey;

    [SerializeField, Header("消息签名")]
    public string authKey;

    [SerializeField, Header("构建本版")]
    public string buildCode;

    [SerializeField, Header("是否付费中心")]
    public bool isPayCenter;

    /// <summary>
    /// 客服中心Email
    /// </summary>
    [SerializeField, Header("客服中心Email")]
    public string serverEmail;

    /// <summary>
    /// 用户ID，如果没有保存userId的话，则随机
    /// </summary>
    public int userId;

    static readonly string[] permissionStr = new string[] { "android.permission.READ_PHONE_STATE", "android.permission.ACCESS_NETWORK_STATE" };

    protected override void _Awake()
    {
        for (int i = 0; i < permissionStr.Length; i++)
        {
            if (!Permission.HasUserAuthorizedPermission(permissionStr[i]))
            {
                Permission.RequestUserPermission(permissionStr[i]);
            }
        }

        // Seeds ServerTimeTool with the device's current Unix time in seconds.
        ServerTimeTool.Set(System.DateTimeOffset.Now.ToUnixTimeSeconds());
        userId = PlayerPrefs.GetInt("MonsterBusters_UserId", 0);
        // PlayerPrefs returns the default 0 when no id is saved, so 0 means none is stored; the
        // new id is saved so later launches reuse it.
        if (userId == 0)
        {
            userId = CSingleton<RandomCenter>.Instance.GetIntRange(10000, 50000);
            PlayerPrefs.SetInt("MonsterBusters_UserId", userId);
        }
    }

    public void OnChargeFailed(ChargeMallResponse.Commodity commodity, int errorCode, string errorMsg, bool isCallBack = false)
    {
        // Reads commodity.id before the event call, so commodity must not be null.
        DebugLog.Log(string.Format("OnChargeFailed commondity id = {0}", commodity.id));
        chargeFailCallBackParams1?.Invoke(commodity);
    }

    public void OnChargeSucc(ChargeMallResponse.Commodity commodity)
    {
        chargeSuccessCallBackParams1?.Invoke(commodity);
    }
}
