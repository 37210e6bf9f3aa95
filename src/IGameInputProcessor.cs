/*
 * Processes a list of grids for one step type, NONE by default, and returns a bool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 输入事件处理接口
/// </summary>
public interface IGameInputProcessor
{
	bool ProcessInput(List<Grid> grids, GameEnum.ProcessType processType = GameEnum.ProcessType.NONE);
}
