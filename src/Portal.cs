using UnityEngine;

/// <summary>
/// One end of a portal pair: a tile leaving the INLET downwards enters above the OUTLET.
/// </summary>
public class Portal : MonoBehaviour
{
    public enum PortalType
    {
        INLET,
        OUTLET
    }

    public PortalType portalType;

    public Portal portalMatched;

    public Grid grid;
}
