using NetWork;

/// <summary>
/// Holds the result of a completed charge. amount is a number, while revenue is kept as a
/// comma-separated string.
/// </summary>
public class ChargeSuccInfo
{
    public ChargeMallResponse.Commodity commodity;
    /// <summary>
    /// 后台订单id
    /// </summary>
    public string order_id;
    /// <summary>
    /// 充值金额
    /// </summary>
    public double amount;
    /// <summary>
    /// 收益 7.99,0.06
    /// </summary>
    public string revenue;
    /// <summary>
    /// 名称
    /// </summary>
    public string purchase_name;

    public int isSendAdjustEvent;
    public double adjustAmount;
    /// <summary>
    /// 有时候服务器会推荐一个商品
    /// </summary>
    public ChargeMallResponse.Commodity recommend;
}
