/*
 * Animates a bottle that shows up, opens, takes in tiles, shakes, returns the tiles to their grids
 * and hides. Each public method schedules its tweens after delayTime and returns a duration that
 * the caller adds to later delays to chain the steps. tileList links PutTileInBottle to
 * ReturnAllTilesToGrids, and animating stays true from ShowBottle until the move started by
 * HideBottle ends.
 */
using UnityEngine;

public class NoMoreMoveBottle : MonoBehaviour
{
	public System.Collections.Generic.List<Tile> tileList;
	public Transform bottleBase;
	public Transform midleBottle;
	public Transform bottleCap;
	public Transform bottleRest;
	public Transform bottomPoint;
	public Transform topPoint;

    public Transform originPoint;
    public Transform showupPoint;

    /// <summary>
    /// ShowBottle sets this true at call time; it turns false only when the HideBottle tween
    /// finishes.
    /// </summary>
    public bool animating = false;

    /// <summary>
    /// The tile-layer delay counts from the bottle's arrival; the effect-layer delay counts from
    /// the start of ReturnAllTilesToGrids.
    /// </summary>
    public float changeLayerToTileTime;
    public float changeLayerToEffectTime;

	public string tileLayerName = "Tile";
	public string effectLayerName = "Effect";

    public float ShowBottle(float delayTime)
    {
        animating = true;
        float moveTime = 0.5f;
        // The bottle snaps to originPoint when the delay ends, not at call time, and then moves to
        // showupPoint.
        LeanTween.delayedCall(delayTime, () =>
        {
            bottleBase.position = originPoint.position;

            LeanTween.move(bottleBase.gameObject, showupPoint.position, moveTime).setOnComplete(() => {
                LeanTween.delayedCall(changeLayerToTileTime, () =>
                {
                    // Puts the middle sprite on the tile sorting layer; ReturnAllTilesToGrids sets
                    // it back to the effect layer.
                    midleBottle.GetComponent<SpriteRenderer>().sortingLayerName = tileLayerName;
                });
            });
        });
        return moveTime;
    }

    public float HideBottle(float delayTime)
    {
        float moveTime = 0.5f;
        LeanTween.delayedCall(delayTime, () =>
        {
            bottleBase.position = showupPoint.position;

            LeanTween.move(bottleBase.gameObject, originPoint.position, moveTime).setOnComplete(() => {
                animating = false;
            });
        });
        return moveTime;
    }
    

    public float OpenCap(float delayTime)
	{
		float moveTime = 0.2f;
		LeanTween.delayedCall (delayTime, () => {
			// LeanTween splines use the first and last points as control points, so the end points
			// are doubled. The cap runs from its local origin past topPoint to (1.5, 0.5).
			Vector3[] verticleArrayPath = new Vector3[5]{
				new Vector3(0,0,0),
				new Vector3(0,0,0),
				topPoint.transform.localPosition,
				new Vector3(1.5f,0.5f,0f),
				new Vector3(1.5f,0.5f,0f),
			};
			LeanTween.moveSplineLocal (bottleCap.gameObject , verticleArrayPath , moveTime);
			// Rotation starts halfway and takes the other half of the time, so the cap reaches -60
			// degrees as it finishes moving.
			LeanTween.delayedCall (moveTime / 2f, () => {
				LeanTween.rotate(bottleCap.gameObject , new Vector3(0f,0f,-60f), moveTime / 2f);
			});
		});
		return moveTime;		
	}


	public float CloseCap(float delayTime)
	{
		float moveTime = 0.2f;
		LeanTween.delayedCall (delayTime, () => {
			// Follows the reverse path back to the local origin and straightens the cap during the
			// second half.
			Vector3[] verticleArrayPath = new Vector3[5]{
				new Vector3(1.5f,0.5f,0f),
				new Vector3(1.5f,0.5f,0f),
				topPoint.transform.localPosition,
				new Vector3(0,0,0),
				new Vector3(0,0,0),
			};
			LeanTween.moveSplineLocal (bottleCap.gameObject , verticleArrayPath , moveTime);
			LeanTween.delayedCall (moveTime / 2, () => {
				LeanTween.rotate(bottleCap.gameObject , new Vector3(0f,0f,0f), moveTime / 2);
			});
		});
		return moveTime;
	}

	public float ActiveSwapping(float delayTime) 
	{
		float moveTime = 1f;
		LeanTween.delayedCall (delayTime, () => {
            SoundController.sound.BlendedSound();
            // Tilts to -30 degrees in 0.2 s, swings to 30 degrees and back in 0.1 s steps, then
            // settles at 0 in 0.2 s. The returned 1 second is fixed, not summed from these steps.
            LeanTween.rotateLocal (bottleBase.gameObject, new Vector3 (0f, 0f, -30f), (moveTime * 2f) / 10).setOnComplete (() => {
				LeanTween.rotateLocal (bottleBase.gameObject, new Vector3 (0f, 0f, 30f), moveTime / 10).setLoopPingPong ().setRepeat (3).setOnComplete (() => {
					LeanTween.rotateLocal (bottleBase.gameObject, new Vector3 (0f, 0f, 0f), (moveTime * 2f) / 10);
				});
			});
		});
		return moveTime;
	}

	public float PutTileInBottle(Tile t, float delayTime)
	{
		float tDis = 0f;
		// Flight time scales with distance: 4 units gives 4 * 0.2 = 0.8, and 0.8 * 0.75 = 0.6 s.
		// The distance is measured at call time, while the path is built when the delay ends.
		float moveTime = PreConvertingEffect (1f, t.transform, bottomPoint.transform, out tDis) * 0.75f;
		LeanTween.delayedCall (delayTime, () => {
			Vector3 originPos = bottomPoint.transform.position;
			Vector3[] verticleArrayPath = new Vector3[5]{
				t.transform.position,
				t.transform.position,
				topPoint.transform.position,
				originPos,
				originPos,
			};
			LeanTween.moveSpline (t.gameObject, verticleArrayPath, moveTime);
			t.transform.GetChild (0).GetComponent<SpriteRenderer> ().sortingOrder = 2;
			// The tile joins tileList only when its flight starts, so ReturnAllTilesToGrids must
			// fire after this delay has passed.
			tileList.Add (t);
		});
		// Unlike the other methods, this returns the delay plus the flight time.
		return moveTime + delayTime;
	}

	public float ReturnAllTilesToGrids(float delayTime)
	{
		float moveTime = 1f;

		LeanTween.delayedCall(delayTime, ()=>
        {
            for (int i = 0; i < tileList.Count; i++)
            {
                Tile t = tileList[i];
                // Tiles with no grid stay where they are, but Clear below still drops them from
                // the list.
                if (t.grid != null)
                {
                    Vector3 destination = t.grid.transform.position;
                    Vector3[] verticleArrayPath = new Vector3[5]
                    {
                    t.transform.position,
                    t.transform.position,
                    topPoint.transform.position,
                    destination,
                    destination,
                    };
                    // Each returning tile starts its own bump of the bottle base toward topPoint /
                    // 3 and back, so several tiles stack these tweens.
                    LeanTween.move(bottleBase.gameObject, bottleBase.transform.position + topPoint.transform.position / 3, moveTime / 10).setLoopPingPong().setRepeat(2);
                    LeanTween.moveSpline(t.gameObject, verticleArrayPath, moveTime).setOnComplete(() => {
                        // On arrival, the grid centers the tile with no further action, and the
                        // sorting order raised in PutTileInBottle is lowered again.
                        t.grid.MoveTileToCenter(0.1f, Tile.MoveFinishType.NO_ACTION);
                        t.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 0;
                    });
                }
            }

            LeanTween.delayedCall(changeLayerToEffectTime, () =>
            {
                midleBottle.GetComponent<SpriteRenderer>().sortingLayerName = effectLayerName;
            });

            // Clearing right after the tweens start leaves them running, because each closure
            // holds its own t.
            tileList.Clear();
        }
        );
		return moveTime;
	}

	float PreConvertingEffect(float scaleRate, Transform rootTile , Transform targetTile , out float getRange)
	{
		// Measures distance in the x-y plane only and scales it by scaleRate. The time is 0.2
		// seconds per unit, and the raw range is returned through getRange.
		float range = Vector2.Distance(
			new Vector2(rootTile.position.x,rootTile.position.y),
			new Vector2(targetTile.position.x,targetTile.position.y));
		range = range*scaleRate;

		float timeSlice = range * 0.2f;

		getRange = range;
		return timeSlice;
	}
}
