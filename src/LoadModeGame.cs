using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's orders in classic mode. A cleared tile reports its key (a colour name for match
/// objects, otherwise the object's type such as "muffin" or "honey") and the first unmet order with
/// that key counts down. The level is won when every order is met.
/// </summary>
public class LoadModeGame : MonoBehaviour, IObjectiveChecker
{
    public List<P_Goal_Object> listGoal = new List<P_Goal_Object>();

    /// <summary>
    /// Remaining count of each order, in listGoal's order.
    /// </summary>
    public Text[] textGoal;

    public void CheckHaveOrder(string key, Tile tile)
    {
        for (int i = 0; i < listGoal.Count; i++)
        {
            P_Goal_Object goal = listGoal[i];
            if (goal.value_Goal_Object > 0 && GetOrderKey(goal) == key)
            {
                goal.value_Goal_Object--;
                listGoal[i] = goal;
                if (textGoal != null && i < textGoal.Length)
                {
                    textGoal[i].text = goal.value_Goal_Object.ToString();
                }
                return;
            }
        }
    }

    /// <summary>
    /// An order names a colour for match objects, or the object's type.
    /// </summary>
    public static string GetOrderKey(P_Goal_Object goal)
    {
        return string.IsNullOrEmpty(goal.color_Goal_Object) ? goal.object_type_Goal_Object : goal.color_Goal_Object;
    }

    public bool IsCompleted()
    {
        foreach (P_Goal_Object goal in listGoal)
        {
            if (goal.value_Goal_Object > 0)
            {
                return false;
            }
        }
        return true;
    }

    public bool ProcessChecker(bool fakeSwap)
    {
        return IsCompleted();
    }
}
