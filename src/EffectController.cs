/*
 * Spawns and times the visual effects of a tile-matching board, and reports collected goal items
 * to the current game mode. Callers pass a Tile or Grid, and each method picks a prefab by tile
 * type, grid type or one of six tile colors. It then takes an object from a PoolingManager list or
 * instantiates one, animates it with LeanTween or iTween, and later hands it back to a pool list
 * or destroys it. Goal hits go to loadModeGame.CheckHaveOrder in CLASSIC mode, to a
 * bossScript.HandleEffectGoal coroutine in BOSS_BATTLE, and nowhere in any other mode. The colored
 * prefab arrays all share the index order blue 0, green 1, orange 2, purple 3, red 4, yellow 5.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds the effect prefabs and the goal receivers as inspector fields, and exposes one entry point
/// per kind of board event; it keeps no state of its own between calls beyond those references.
/// </summary>
public class EffectController : MonoBehaviour
{
	/// <summary>
	/// Plays the break effect for a non-color tile type and, for goal types, reports the hit; a
	/// null tile does nothing, and types not listed in the switch fall through with no effect.
	/// </summary>
	public void CreateEffectTileType(Tile tile)
	{
		if (tile != null)
		{
			TileData.TileType tileType = tile.tileData.tileType;
			switch (tileType)
			{
			case TileData.TileType.sugar:
			{
				// A sugar tile that carries any modifier gets no effect at all here, neither the
				// white shock nor the remaining-count burst.
				if (tile.tileData.tileModifierType != TileData.TileModifierType.none)
				{
					break;
				}
				// White shock: reuse an object from the white pool if one is waiting, otherwise
				// instantiate effect_Sugar[0]; both paths grow it to 1.1 and fade it to alpha 0
				// over 0.3 s, then return it to the white pool, so the pool fills over time.
				if (PoolingManager.poolingManager.List_Effect_Shock_White.Count > 0)
				{
					GameObject bgsugar = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_White, tile);
					LeanTween.scale(bgsugar, new Vector3(1.1f, 1.1f, 1f), 0.3f);
					LeanTween.alpha(bgsugar, 0f, 0.3f);
					LeanTween.delayedCall(0.3f, delegate()
					{
						PoolingManager.poolingManager.AddShockColorToPool(bgsugar, PoolingManager.poolingManager.List_Effect_Shock_White);
					});
				}
				else
				{
					// effect_Sugar[0] serves as the white shock prefab; the coconut_2 branch uses
					// the same one.
					GameObject bgsugar = GameObject.Instantiate<GameObject>(this.effect_Sugar[0], tile.transform.position, Quaternion.identity);
					LeanTween.scale(bgsugar, new Vector3(1.1f, 1.1f, 1f), 0.3f);
					LeanTween.alpha(bgsugar, 0f, 0.3f);
					LeanTween.delayedCall(0.3f, delegate()
					{
						PoolingManager.poolingManager.AddShockColorToPool(bgsugar, PoolingManager.poolingManager.List_Effect_Shock_White);
					});
				}
				// Non-positive data is pushed one lower so it can never pass the check below,
				// while positive data is kept as is: data 3 gives 3, data 0 gives -1, data -2
				// gives -3.
				int sugarLeft = (tile.tileData.data <= 0) ? (tile.tileData.data - 1) : tile.tileData.data;
				// Only a positive count shows the second burst; its object goes back to
				// List_Effect_Sugar after 0.45 s, later than the 0.3 s shock.
				if (sugarLeft > 0)
				{
					if (PoolingManager.poolingManager.List_Effect_Sugar.Count > 0)
					{
						// The pooled branch takes whatever object List_Effect_Sugar holds and does
						// not use sugarLeft; only the instantiate branch picks a prefab by it.
						GameObject bgsugar = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Sugar, tile);
						LeanTween.delayedCall(0.45f, delegate()
						{
							PoolingManager.poolingManager.AddOrderColorToPool(bgsugar, PoolingManager.poolingManager.List_Effect_Sugar);
						});
					}
					else
					{
						// sugarLeft is the prefab index here, so data 2 spawns effect_Sugar[2];
						// effect_Sugar must be longer than the largest positive data a sugar tile
						// can carry.
						GameObject bgsugar = GameObject.Instantiate<GameObject>(this.effect_Sugar[sugarLeft], tile.transform.position, Quaternion.identity);
						LeanTween.delayedCall(0.45f, delegate()
						{
							PoolingManager.poolingManager.AddOrderColorToPool(bgsugar, PoolingManager.poolingManager.List_Effect_Sugar);
						});
					}
				}
				break;
			}
			case TileData.TileType.ice_cube:
				// The ice cube effect is spawned at the tile position and is not given to any pool
				// or scheduled for destruction in this method.
				GameObject.Instantiate<GameObject>(this.effect_ice_cube, tile.transform.position, Quaternion.identity);
				break;
			// Bee, fountain and coconut_1 tiles produce no effect and report no goal from this
			// method.
			case TileData.TileType.bee:
				break;
			case TileData.TileType.fountain:
				break;
			case TileData.TileType.muffin:
				// The goal string is the key the receiver gets, so its spelling must stay the same
				// as the key used where goals are defined; a mode other than CLASSIC or
				// BOSS_BATTLE reports nothing.
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("muffin", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						// The boss handler runs as a coroutine on this component, so disabling or
						// destroying this object stops it part-way.
						base.StartCoroutine(this.bossScript.HandleEffectGoal("muffin", tile));
					}
				}
				break;
			case TileData.TileType.cow:
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("cow", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("cow", tile));
					}
				}
				break;
			case TileData.TileType.coconut_1:
				break;
			// coconut_2 combines the white shock used by sugar with a goal report under the key
			// "coconut_2"; coconut_1 above does neither.
			case TileData.TileType.coconut_2:
			{
				if (PoolingManager.poolingManager.List_Effect_Shock_White.Count > 0)
				{
					GameObject bgsugar = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_White, tile);
					LeanTween.scale(bgsugar, new Vector3(1.1f, 1.1f, 1f), 0.3f);
					LeanTween.alpha(bgsugar, 0f, 0.3f);
					LeanTween.delayedCall(0.3f, delegate()
					{
						PoolingManager.poolingManager.AddShockColorToPool(bgsugar, PoolingManager.poolingManager.List_Effect_Shock_White);
					});
				}
				else
				{
					GameObject bgsugar = GameObject.Instantiate<GameObject>(this.effect_Sugar[0], tile.transform.position, Quaternion.identity);
					LeanTween.scale(bgsugar, new Vector3(1.1f, 1.1f, 1f), 0.3f);
					LeanTween.alpha(bgsugar, 0f, 0.3f);
					LeanTween.delayedCall(0.3f, delegate()
					{
						PoolingManager.poolingManager.AddShockColorToPool(bgsugar, PoolingManager.poolingManager.List_Effect_Shock_White);
					});
				}
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("coconut_2", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("coconut_2", tile));
					}
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Handles ordinary colored tiles only: anything whose type is not match_object, or a null
	/// tile, is ignored, as is a color outside the six cases.
	/// </summary>
	public void CreateEffectTileColor(Tile tile)
	{
		if (tile != null && tile.tileData.tileType == TileData.TileType.match_object)
		{
			TileData.TileColor tileColor = tile.tileData.tileColor;
			switch (tileColor)
			{
			// Each color case follows one pattern: a shock from that color's pool or, when the
			// pool is empty, from effect_Color at the color's index, grown to 1.1 and faded over
			// 0.3 s, returned to the same color's pool, then the color name reported as a goal.
			case TileData.TileColor.blue:
			{
				// Unlike CreateEffectTileType, the check here is for an empty pool first, so
				// instantiating is the first branch and reuse the second.
				if (PoolingManager.poolingManager.List_Effect_Shock_Blue.Count <= 0)
				{
					GameObject blue = GameObject.Instantiate<GameObject>(this.effect_Color[0], tile.transform.position, Quaternion.identity);
					LeanTween.scale(blue, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(blue, 0f, 0.3f).setLoopOnce();
					// This delayedCall overload takes the effect object as its first argument,
					// tying the delayed return to that object rather than to nothing, as in the
					// sugar branch.
					LeanTween.delayedCall(blue, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(blue, PoolingManager.poolingManager.List_Effect_Shock_Blue);
					}).setLoopOnce();
				}
				else
				{
					GameObject blue = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_Blue, tile);
					LeanTween.scale(blue, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(blue, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(blue, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(blue, PoolingManager.poolingManager.List_Effect_Shock_Blue);
					}).setLoopOnce();
				}
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("blue", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("blue", tile));
					}
				}
				break;
			}
			case TileData.TileColor.green:
			{
				if (PoolingManager.poolingManager.List_Effect_Shock_Green.Count <= 0)
				{
					// Green uses effect_Color[1]; the index must match the shared color order for
					// the right prefab to appear.
					GameObject green = GameObject.Instantiate<GameObject>(this.effect_Color[1], tile.transform.position, Quaternion.identity);
					LeanTween.scale(green, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(green, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(green, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(green, PoolingManager.poolingManager.List_Effect_Shock_Green);
					}).setLoopOnce();
				}
				else
				{
					GameObject green = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_Green, tile);
					LeanTween.scale(green, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(green, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(green, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(green, PoolingManager.poolingManager.List_Effect_Shock_Green);
					}).setLoopOnce();
				}
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("green", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("green", tile));
					}
				}
				break;
			}
			case TileData.TileColor.orange:
			{
				if (PoolingManager.poolingManager.List_Effect_Shock_Orange.Count <= 0)
				{
					// Orange uses effect_Color[2], per the shared color order.
					GameObject orange = GameObject.Instantiate<GameObject>(this.effect_Color[2], tile.transform.position, Quaternion.identity);
					LeanTween.scale(orange, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(orange, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(orange, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(orange, PoolingManager.poolingManager.List_Effect_Shock_Orange);
					}).setLoopOnce();
				}
				else
				{
					GameObject orange = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_Orange, tile);
					LeanTween.scale(orange, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(orange, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(orange, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(orange, PoolingManager.poolingManager.List_Effect_Shock_Orange);
					}).setLoopOnce();
				}
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("orange", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("orange", tile));
					}
				}
				break;
			}
			case TileData.TileColor.purple:
			{
				if (PoolingManager.poolingManager.List_Effect_Shock_Purple.Count <= 0)
				{
					// Purple uses effect_Color[3], per the shared color order.
					GameObject purple = GameObject.Instantiate<GameObject>(this.effect_Color[3], tile.transform.position, Quaternion.identity);
					LeanTween.scale(purple, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(purple, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(purple, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(purple, PoolingManager.poolingManager.List_Effect_Shock_Purple);
					}).setLoopOnce();
				}
				else
				{
					GameObject purple = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_Purple, tile);
					LeanTween.scale(purple, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(purple, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(purple, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(purple, PoolingManager.poolingManager.List_Effect_Shock_Purple);
					}).setLoopOnce();
				}
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("purple", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("purple", tile));
					}
				}
				break;
			}
			case TileData.TileColor.red:
			{
				if (PoolingManager.poolingManager.List_Effect_Shock_Red.Count <= 0)
				{
					// Red uses effect_Color[4], per the shared color order.
					GameObject red = GameObject.Instantiate<GameObject>(this.effect_Color[4], tile.transform.position, Quaternion.identity);
					LeanTween.scale(red, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(red, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(red, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(red, PoolingManager.poolingManager.List_Effect_Shock_Red);
					}).setLoopOnce();
				}
				else
				{
					GameObject red = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_Red, tile);
					LeanTween.scale(red, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(red, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(red, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(red, PoolingManager.poolingManager.List_Effect_Shock_Red);
					}).setLoopOnce();
				}
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("red", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("red", tile));
					}
				}
				break;
			}
			case TileData.TileColor.yellow:
			{
				if (PoolingManager.poolingManager.List_Effect_Shock_Yellow.Count <= 0)
				{
					// Yellow uses effect_Color[5], so effect_Color needs at least six entries or
					// this line throws.
					GameObject yellow = GameObject.Instantiate<GameObject>(this.effect_Color[5], tile.transform.position, Quaternion.identity);
					LeanTween.scale(yellow, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(yellow, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(yellow, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(yellow, PoolingManager.poolingManager.List_Effect_Shock_Yellow);
					}).setLoopOnce();
				}
				else
				{
					GameObject yellow = PoolingManager.poolingManager.GetEffectShockColorFromPool(PoolingManager.poolingManager.List_Effect_Shock_Yellow, tile);
					LeanTween.scale(yellow, new Vector3(1.1f, 1.1f, 1f), 0.3f).setLoopOnce();
					LeanTween.alpha(yellow, 0f, 0.3f).setLoopOnce();
					LeanTween.delayedCall(yellow, 0.3f, delegate
					{
						PoolingManager.poolingManager.AddShockColorToPool(yellow, PoolingManager.poolingManager.List_Effect_Shock_Yellow);
					}).setLoopOnce();
				}
				if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
				{
					this.loadModeGame.CheckHaveOrder("yellow", tile);
				}
				else
				{
					if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
					{
						base.StartCoroutine(this.bossScript.HandleEffectGoal("yellow", tile));
					}
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Flies obj along a three-point iTween path in 0.35 s and, when it arrives, has iTween call
	/// CreateEff on this object with tile; start and end are positions, tile is only forwarded.
	/// </summary>
	public void CollectFood(GameObject obj, Vector3 start, Vector3 end, Tile tile)
	{
		// The middle point has a random x from -1 to 1 and a random y between the two ends: start
		// (0, 5) and end (2, -1) give a bend somewhere in x -1..1, y -1..5, so each flight curves
		// differently.
		iTween.MoveTo(obj, iTween.Hash(new object[]
		{
			"path",
			new Vector3[]
			{
				start,
				new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(start.y, end.y), 0f),
				end
			},
			"time",
			0.35f,
			"easetype",
			iTween.EaseType.linear,
			"oncomplete",
			"CreateEff",
			"oncompletetarget",
			base.gameObject,
			"oncompleteparams",
			tile
		}));
	}

	/// <summary>
	/// Runs at the end of a CollectFood flight: puts a star burst at posTile for 0.7 s, then calls
	/// RandomTileType on that tile.
	/// </summary>
	private void CreateEff(Tile posTile)
	{
		// iTween reaches this private method by its name string "CreateEff", so renaming it stops
		// the callback without a compile error.
		if (PoolingManager.poolingManager.List_Effect_bonus_star.Count > 0)
		{
			GameObject obj = PoolingManager.poolingManager.GetEffectOrderColorFromPool(PoolingManager.poolingManager.List_Effect_bonus_star, posTile);
			LeanTween.delayedCall(0.7f, delegate
			{
				PoolingManager.poolingManager.AddBonusToPool(obj, PoolingManager.poolingManager.List_Effect_bonus_star);
			}).setLoopOnce();
		}
		else
		{
			// With the bonus star pool empty, starno is instantiated; it is still handed to
			// List_Effect_bonus_star after 0.7 s, so later calls reuse it.
			GameObject obj = GameObject.Instantiate<GameObject>(this.starno, posTile.transform.position, Quaternion.identity);
			LeanTween.delayedCall(0.7f, delegate
			{
				PoolingManager.poolingManager.AddBonusToPool(obj, PoolingManager.poolingManager.List_Effect_bonus_star);
			}).setLoopOnce();
		}
		// RandomTileType runs right after the burst is set up, on both branches, while the burst
		// is still showing.
		GamePlayController.gamePlayController.RandomTileType(posTile);
	}

	/// <summary>
	/// Plays or reports the effect for the dynamic layer of a grid cell; posGrid must not be null,
	/// and types other than honey, ice and cracker do nothing.
	/// </summary>
	public void CreateEffectDynamic(Grid posGrid)
	{
		if (posGrid.gridData.gridDynamicType == GridData.GridDynamicType.HONEY_GRID)
		{
			// Honey is reported as a goal with the cell's current tile, which may be whatever
			// GetTile returns for that cell.
			if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
			{
				this.loadModeGame.CheckHaveOrder("honey", posGrid.GetTile());
			}
			else
			{
				if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
				{
					base.StartCoroutine(this.bossScript.HandleEffectGoal("honey", posGrid.GetTile()));
				}
			}
		}
		else
		{
			if (posGrid.gridData.gridDynamicType == GridData.GridDynamicType.ICE_GRID)
			{
				// The pooled ice effect is placed by the cell's tile, while the instantiated one
				// uses the grid's own position; either way it goes back to List_Effect_Ice after
				// 0.7 s.
				if (PoolingManager.poolingManager.List_Effect_Ice.Count > 0)
				{
					GameObject obj = PoolingManager.poolingManager.GetEffectOrderColorFromPool(PoolingManager.poolingManager.List_Effect_Ice, posGrid.GetTile());
					LeanTween.delayedCall(0.7f, delegate
					{
						PoolingManager.poolingManager.AddOrderColorToPool(obj, PoolingManager.poolingManager.List_Effect_Ice);
					}).setLoopOnce();
				}
				else
				{
					GameObject obj = GameObject.Instantiate<GameObject>(this.effect_ice, posGrid.transform.position, Quaternion.identity);
					LeanTween.delayedCall(0.7f, delegate
					{
						PoolingManager.poolingManager.AddOrderColorToPool(obj, PoolingManager.poolingManager.List_Effect_Ice);
					}).setLoopOnce();
				}
			}
			else
			{
				if (posGrid.gridData.gridDynamicType == GridData.GridDynamicType.CRACKER_GRID)
				{
					// Cracker cells are passed on whole to clear_Juice.MoveCrackFinish; no effect
					// is spawned here.
					this.clear_Juice.MoveCrackFinish(posGrid);
				}
			}
		}
	}

	/// <summary>
	/// Stretches a colored beam from the cell's position for a row clear; left picks
	/// effectBreakerLeft over effectBreakerRight, and the color of the cell's tile picks the index.
	/// </summary>
	public void CreateEffectRowBreaker(Grid posGrid, int Xcell, int Ycell, bool left)
	{
		// Duration grows with the width in cells at 0.07 s each: Xcell 5 gives 0.35 s, during
		// which x scale grows toward 0.3 × 5 = 1.5 and y toward Ycell.
		float time = 0.07f * (float)Xcell;
		// With no tile in the cell, neither branch runs, since the else branch needs a tile too,
		// so nothing is shown.
		if (left && posGrid.GetTile() != null)
		{
			switch (posGrid.GetTile().tileData.tileColor)
			{
			case TileData.TileColor.blue:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[0], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				// The beam is destroyed at the same moment its scale tween ends, so it vanishes at
				// full length instead of shrinking.
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.green:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[1], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.orange:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[2], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.purple:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[3], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.red:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[4], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.yellow:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[5], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			}
		}
		else if (posGrid.GetTile() != null)
		{
			switch (posGrid.GetTile().tileData.tileColor)
			{
			case TileData.TileColor.blue:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[0], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.green:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[1], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.orange:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[2], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.purple:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[3], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.red:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[4], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.yellow:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[5], posGrid.transform.position, Quaternion.identity);
				LeanTween.scale(obj, new Vector3(0.3f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			}
		}
	}

	/// <summary>
	/// Column version of the beam: like CreateEffectRowBreaker but first turned to angle and
	/// widened by 0.35 per cell instead of 0.3; it also accepts a null posGrid, which shows
	/// nothing.
	/// </summary>
	public void CreateEffectColumnBreaker(Grid posGrid, int Xcell, int Ycell, bool top, float angle)
	{
		// Xcell 5 gives 0.35 s and an x scale target of 0.35 × 5 = 1.75.
		float time = (float)Xcell * 0.07f;
		// When top is true but the cell or tile is missing, control falls to the else branch,
		// which checks them again and so shows nothing.
		if (top && posGrid != null && posGrid.GetTile() != null)
		{
			TileData.TileColor tileColor = posGrid.GetTile().tileData.tileColor;
			switch (tileColor)
			{
			case TileData.TileColor.blue:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[0], posGrid.transform.position, Quaternion.identity);
				// The 0.01 s rotation sets the beam's z angle almost at once, before the scale
				// tween has visibly grown it.
				LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
				LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.green:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[1], posGrid.transform.position, Quaternion.identity);
				LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
				LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.orange:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[2], posGrid.transform.position, Quaternion.identity);
				LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
				LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.purple:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[3], posGrid.transform.position, Quaternion.identity);
				LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
				LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.red:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[4], posGrid.transform.position, Quaternion.identity);
				LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
				LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			case TileData.TileColor.yellow:
			{
				GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerLeft[5], posGrid.transform.position, Quaternion.identity);
				LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
				LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
				UnityEngine.Object.Destroy(obj, time);
				return;
			}
			}
		}
		else
		{
			// Not top picks effectBreakerRight, the same arrays the row version uses for its
			// non-left side.
			if (posGrid != null && posGrid.GetTile() != null)
			{
				TileData.TileColor tileColor = posGrid.GetTile().tileData.tileColor;
				switch (tileColor)
				{
				case TileData.TileColor.blue:
				{
					GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[0], posGrid.transform.position, Quaternion.identity);
					LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
					LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
					UnityEngine.Object.Destroy(obj, time);
					return;
				}
				case TileData.TileColor.green:
				{
					GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[1], posGrid.transform.position, Quaternion.identity);
					LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
					LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
					UnityEngine.Object.Destroy(obj, time);
					return;
				}
				case TileData.TileColor.orange:
				{
					GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[2], posGrid.transform.position, Quaternion.identity);
					LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
					LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
					UnityEngine.Object.Destroy(obj, time);
					return;
				}
				case TileData.TileColor.purple:
				{
					GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[3], posGrid.transform.position, Quaternion.identity);
					LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
					LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
					UnityEngine.Object.Destroy(obj, time);
					return;
				}
				case TileData.TileColor.red:
				{
					GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[4], posGrid.transform.position, Quaternion.identity);
					LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
					LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
					UnityEngine.Object.Destroy(obj, time);
					return;
				}
				case TileData.TileColor.yellow:
				{
					GameObject obj = GameObject.Instantiate<GameObject>(this.effectBreakerRight[5], posGrid.transform.position, Quaternion.identity);
					LeanTween.rotate(obj, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
					LeanTween.scale(obj, new Vector3(0.35f * (float)Xcell, (float)Ycell, 1f), time).setLoopOnce();
					UnityEngine.Object.Destroy(obj, time);
					return;
				}
				}
			}
		}
	}

	/// <summary>
	/// Spawns the color's bomb effect and destroys it after time seconds; the cell must hold a
	/// tile, since its color is read with no null check, and colors outside the six show nothing.
	/// </summary>
	public void CreateEffectBombBreaker(Grid posGrid, float time)
	{
		TileData.TileColor tileColor = posGrid.GetTile().tileData.tileColor;
		switch (tileColor)
		{
		case TileData.TileColor.blue:
			UnityEngine.Object.Destroy(GameObject.Instantiate<GameObject>(this.effectBombBreak[0], posGrid.transform.position, Quaternion.identity), time);
			break;
		case TileData.TileColor.green:
			UnityEngine.Object.Destroy(GameObject.Instantiate<GameObject>(this.effectBombBreak[1], posGrid.transform.position, Quaternion.identity), time);
			break;
		case TileData.TileColor.orange:
			UnityEngine.Object.Destroy(GameObject.Instantiate<GameObject>(this.effectBombBreak[2], posGrid.transform.position, Quaternion.identity), time);
			break;
		case TileData.TileColor.purple:
			UnityEngine.Object.Destroy(GameObject.Instantiate<GameObject>(this.effectBombBreak[3], posGrid.transform.position, Quaternion.identity), time);
			break;
		case TileData.TileColor.red:
			UnityEngine.Object.Destroy(GameObject.Instantiate<GameObject>(this.effectBombBreak[4], posGrid.transform.position, Quaternion.identity), time);
			break;
		case TileData.TileColor.yellow:
			UnityEngine.Object.Destroy(GameObject.Instantiate<GameObject>(this.effectBombBreak[5], posGrid.transform.position, Quaternion.identity), time);
			break;
		}
	}

	/// <summary>
	/// Shows the xRainbow prefab at the cell for time seconds, with no rotation.
	/// </summary>
	public void CreateXRainBow(Grid posGrid, float time)
	{
		GameObject effect = GameObject.Instantiate<GameObject>(this.xRainbow, posGrid.transform.position, Quaternion.identity);
		UnityEngine.Object.Destroy(effect, time);
	}

	/// <summary>
	/// Same xRainbow prefab as CreateXRainBow, but first turned to angle on z within 0.01 s.
	/// </summary>
	public void CreateBombRainBow(Grid posGrid, float time, float angle)
	{
		GameObject effect = GameObject.Instantiate<GameObject>(this.xRainbow, posGrid.transform.position, Quaternion.identity);
		LeanTween.rotate(effect, new Vector3(0f, 0f, angle), 0.01f).setLoopOnce();
		UnityEngine.Object.Destroy(effect, time);
	}

	/// <summary>
	/// Reports a yogurt goal for posTile with the same mode split as the other goals; it spawns no
	/// effect.
	/// </summary>
	public void CreateEffectYogurt(Tile posTile)
	{
		if (GameManager.gameMode == GameManager.GameMode.CLASSIC)
		{
			this.loadModeGame.CheckHaveOrder("yogurt", posTile);
		}
		else
		{
			if (GameManager.gameMode == GameManager.GameMode.BOSS_BATTLE)
			{
				base.StartCoroutine(this.bossScript.HandleEffectGoal("yogurt", posTile));
			}
		}
	}

	/// <summary>
	/// Sends a star from posStartStar to tile: reused from List_bonus_star or instantiated from
	/// star, with a sound, then flown by CollectFood, whose arrival calls CreateEff on tile.
	/// </summary>
	public void CreateEffectStarEnd(Tile tile)
	{
		if (PoolingManager.poolingManager.List_bonus_star.Count > 0)
		{
			GameObject star = PoolingManager.poolingManager.GetEffectBonusFromPool(PoolingManager.poolingManager.List_bonus_star, this.posStartStar.position);
			SoundController.sound.StarSoundPlay();
			this.CollectFood(star, this.posStartStar.position, tile.transform.position, tile);
			// The star goes back to List_bonus_star at 0.45 s, 0.1 s after the 0.35 s flight ends,
			// so it is not reused while still moving.
			LeanTween.delayedCall(0.45f, delegate
			{
				PoolingManager.poolingManager.AddBonusToPool(star, PoolingManager.poolingManager.List_bonus_star);
			}).setLoopOnce();
		}
		else
		{
			GameObject star = GameObject.Instantiate<GameObject>(this.star, this.posStartStar.position, Quaternion.identity);
			SoundController.sound.StarSoundPlay();
			this.CollectFood(star, this.posStartStar.position, tile.transform.position, tile);
			LeanTween.delayedCall(0.45f, delegate
			{
				PoolingManager.poolingManager.AddBonusToPool(star, PoolingManager.poolingManager.List_bonus_star);
			}).setLoopOnce();
		}
	}

	/// <summary>
	/// Launches a rocket of posSource's color at posDest, then turns posDest into a tileType tile
	/// of that color; posSource needs one of the six colors, since SetColorRocket returns null
	/// otherwise and the rocket is used at once.
	/// </summary>
	public void CreateEffectRocket(Tile posSource, Tile posDest, TileData.TileType tileType)
	{
		// The smoke is made now at the origin and only moved to the landing point and shown once
		// the rocket has shrunk.
		GameObject _smoke = GameObject.Instantiate<GameObject>(this.smoke, Vector3.zero, Quaternion.identity);
		GameObject objRocket = this.SetColorRocket(posSource);
		SoundController.sound.rocket_Sound();
		// 57.29578 converts radians to degrees, and the 90° shift makes a rocket drawn pointing up
		// face its target: a target straight right gives -90°, straight up gives 0°.
		float eulerZ = Mathf.Atan2(posDest.transform.position.y - posSource.transform.position.y, posDest.transform.position.x - posSource.transform.position.x) * 57.29578f - 90f;
		objRocket.transform.eulerAngles = new Vector3(0f, 0f, eulerZ);
		// isRocket is set on the target at launch, before it is reached.
		posDest.isRocket = true;
		float dis = Vector3.Distance(posDest.transform.position, objRocket.transform.position);
		// Flight time is 0.4 s per world unit: distance 2.5 gives 1.0 s.
		LeanTween.move(objRocket, posDest.transform.position, dis * 0.4f);
		// The shrink starts 0.15 s before arrival, at 0.85 s for distance 2.5, and lasts 0.2 s;
		// the smoke then grows to 0.55 over 0.35 s and is destroyed, and the rocket object itself
		// is destroyed 1 s after the shrink starts.
		LeanTween.delayedCall(objRocket, dis * 0.4f - 0.15f, delegate()
		{
			LeanTween.scale(objRocket, new Vector3(0f, 0f, 1f), 0.2f).setOnComplete(delegate()
			{
				_smoke.transform.position = objRocket.transform.position;
				_smoke.GetComponent<SpriteRenderer>().enabled = true;
				LeanTween.scale(_smoke, new Vector3(0.55f, 0.55f, 1f), 0.35f).setOnComplete(delegate()
				{
					UnityEngine.Object.Destroy(_smoke);
				});
			});
			UnityEngine.Object.Destroy(objRocket, 1f);
		});
		// The change of the target runs 0.1 s after arrival, at 1.1 s for distance 2.5, keyed to
		// posDest's object, and takes the color from posSource when it fires.
		LeanTween.delayedCall(posDest.gameObject, dis * 0.4f + 0.1f, delegate()
		{
			posDest.TransformInto(new TileData(tileType, posSource.tileData.tileColor));
			// After a 0.2 s full turn the target's isTransforming flag is cleared; nothing in this
			// method sets it.
			LeanTween.rotateAround(posDest.gameObject, Vector3.forward, 360f, 0.2f).setOnComplete(delegate()
			{
				posDest.isTransforming = false;
			});
			// The interceptor count drops by one per finished rocket but is never taken below zero
			// here.
			if (GamePlayController.gamePlayController.gameInterceptorCount > 0)
			{
				GamePlayController.gamePlayController.gameInterceptorCount--;
			}
		});

	}

	/// <summary>
	/// Instantiates the rocket prefab for the tile's color at the tile's position and starts it
	/// scaling to 0.8 over 0.1 s; for a color outside the six it returns null.
	/// </summary>
	public GameObject SetColorRocket(Tile colorTile)
	{
		GameObject objRocket = null;
		switch (colorTile.tileData.tileColor)
		{
		case TileData.TileColor.blue:
			objRocket = GameObject.Instantiate<GameObject>(this.rocket[0], colorTile.transform.position, Quaternion.identity);
			LeanTween.scale(objRocket, new Vector3(0.8f, 0.8f, 1f), 0.1f);
			break;
		case TileData.TileColor.green:
			objRocket = GameObject.Instantiate<GameObject>(this.rocket[1], colorTile.transform.position, Quaternion.identity);
			LeanTween.scale(objRocket, new Vector3(0.8f, 0.8f, 1f), 0.1f);
			break;
		case TileData.TileColor.orange:
			objRocket = GameObject.Instantiate<GameObject>(this.rocket[2], colorTile.transform.position, Quaternion.identity);
			LeanTween.scale(objRocket, new Vector3(0.8f, 0.8f, 1f), 0.1f);
			break;
		case TileData.TileColor.purple:
			objRocket = GameObject.Instantiate<GameObject>(this.rocket[3], colorTile.transform.position, Quaternion.identity);
			LeanTween.scale(objRocket, new Vector3(0.8f, 0.8f, 1f), 0.1f);
			break;
		case TileData.TileColor.red:
			objRocket = GameObject.Instantiate<GameObject>(this.rocket[4], colorTile.transform.position, Quaternion.identity);
			LeanTween.scale(objRocket, new Vector3(0.8f, 0.8f, 1f), 0.1f);
			break;
		case TileData.TileColor.yellow:
			objRocket = GameObject.Instantiate<GameObject>(this.rocket[5], colorTile.transform.position, Quaternion.identity);
			LeanTween.scale(objRocket, new Vector3(0.8f, 0.8f, 1f), 0.1f);
			break;
		}
		return objRocket;
	}

    /// <summary>
    /// Index 0 is the white shock spawned when its pool is empty; positive indices are picked by a
    /// sugar tile's remaining count.
    /// </summary>
    public UnityEngine.GameObject[] effect_Sugar;

    /// <summary>
    /// Shock prefabs per color, in the shared order blue, green, orange, purple, red, yellow; six
    /// entries are needed.
    /// </summary>
    public UnityEngine.GameObject[] effect_Color;

    public UnityEngine.GameObject effect_ice_cube;

    public UnityEngine.GameObject effect_ice;

    /// <summary>
    /// Beam prefabs per color used for left row clears and top column clears.
    /// </summary>
    public UnityEngine.GameObject[] effectBreakerLeft;

    /// <summary>
    /// Beam prefabs per color used for right row clears and for column clears that are not top.
    /// </summary>
    public UnityEngine.GameObject[] effectBreakerRight;

    /// <summary>
    /// Bomb effect prefabs per color, in the shared order.
    /// </summary>
    public UnityEngine.GameObject[] effectBombBreak;

    public UnityEngine.GameObject xRainbow;

    /// <summary>
    /// Goal receiver in CLASSIC mode.
    /// </summary>
    public LoadModeGame loadModeGame;

    /// <summary>
    /// Goal receiver in BOSS_BATTLE mode; its handler runs as a coroutine started on this
    /// component.
    /// </summary>
    public BossScript bossScript;

    public Clear_JuiceScript clear_Juice;

    /// <summary>
    /// Flying star spawned at posStartStar when List_bonus_star is empty.
    /// </summary>
    public UnityEngine.GameObject star;

    /// <summary>
    /// Burst spawned when List_Effect_bonus_star is empty at the end of a star flight.
    /// </summary>
    public UnityEngine.GameObject starno;

    /// <summary>
    /// Starting point of every star flight from CreateEffectStarEnd.
    /// </summary>
    public UnityEngine.Transform posStartStar;

    /// <summary>
    /// Smoke shown where a rocket lands; its SpriteRenderer is enabled only at that point.
    /// </summary>
    public UnityEngine.GameObject smoke;

    /// <summary>
    /// Rocket prefabs per color, in the shared order.
    /// </summary>
    public UnityEngine.GameObject[] rocket;
}
