/// <summary>
/// Delegate types for callbacks: two take strings and return a NetWork.Response, the rest return
/// void and take nothing, a string, an int, a float, a Commodity, a GameObject or a Response.
/// </summary>
public static class CallbackDef
{
	public delegate NetWork.Response OnCallBackResp(string p1);
	public delegate NetWork.Response OnCallBackResp2(string p1, string p2);
	public delegate void OnCallBack1String(string p1);
	public delegate void OnCallBackParams0();
	public delegate void OnCallBackParams1(int status);
	public delegate void OnCallBackParams1_F(float status);
	public delegate void OnCallBackParams1_Commodity(NetWork.ChargeMallResponse.Commodity commodity);
	public delegate void OnCallBackParams2(UnityEngine.GameObject obj);
	public delegate void OnCallBackParamResp(NetWork.Response _resp_);
}
