/*
 * Holds only the ObjectiveType enum, which lists four objective kinds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Objective : MonoBehaviour
{
    public enum ObjectiveType
    {
        order_fulfillment,
        boss_battle,
        popsicle,
        clear_juice,
    }
}
