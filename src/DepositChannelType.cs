/// <summary>
/// Deposit channel names, as UniWebViewCanvas switches on them.
/// </summary>
public class DepositChannelType
{
    public const string credit_card = "credit_card";
}
