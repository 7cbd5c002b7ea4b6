/*
 * Animates an arrow that drops from one step below a position along the level's down direction and
 * repeats the drop in a loop. Set asks the grid for the ground beneath and shows the good asset
 * when ground exists and the bad asset when it doesn't. Set also works out the start, end, angle
 * and loop length. Update advances the timer, and Lerp moves the arrow with a bounce onto ground
 * or a quadratic fall of DEATH_HEIGHT units when there is none.
 */
using UnityEngine;

namespace BrivoMex
{
	public class FallArrow : MonoBehaviour
	{
		public const float SPEED = 1f;
		public const float DEATH_SPEED = 3f;
		public const float DEATH_HEIGHT = 4f;

		public GameObject assetGood;
		public GameObject assetBad;

		private Transform _transform;

		private float timeTotal = 1f;
		private float timeTotalInverse = 1f;

		private bool active = true;

		private bool death;
		private Vector3 positionTo;
		private Vector3 positionFrom;
		private float time;

		private void Awake()
		{
			_transform = transform;
		}

		private void Update()
		{
			// Animates only while the level is rotating, or during play with the camera in view
			// mode; otherwise the arrow stays at its last position.
			if (PlayGlobal.level.state == PlayLevel.State.Rotating || (PlayGlobal.level.state == PlayLevel.State.Play && PlayGlobal.camera.mode == PlayCamera.Mode.View))
			{
				if (active)
				{
					time += Time.deltaTime;

					if (time >=  timeTotal)
					{
						// Wraps the timer instead of clamping it, so the drop restarts and any
						// overshoot carries into the next loop.
						time %= timeTotal;
					}

					Lerp(time * timeTotalInverse);
				}
			}
		}

		private void OnDestroy()
		{
		}

		public void Set(Vector3 pPosition, Orientation pOrientation, bool pAllowReds = true)
		{
			GridObject gridObject = PlayGlobal.level.grid.Ground(
				pPosition.x, 
				pPosition.y, 
				pPosition.z, 
				pOrientation.downIndex, 
				pOrientation.downValue
			);

			death = (gridObject == null);

			// The arrow is inactive when the ground object sits exactly one step down, since there
			// is no gap to show. With pAllowReds false it is also inactive whenever there is no
			// ground.
			active = (gridObject == null || gridObject._transform.position != (pPosition + pOrientation.down));
			active = (pAllowReds ? active : (!death && active));

			assetGood.SetActive(!death && active);
			assetBad.SetActive(death && active);

			positionFrom = pPosition + pOrientation.down;
			// With no ground the arrow travels to DEATH_HEIGHT steps down; otherwise it stops one
			// step above the ground object.
			positionTo = (death ? pPosition + (pOrientation.down * DEATH_HEIGHT) : gridObject._transform.position + (pOrientation.down * -1f));

			// Only x and y feed the angle, and subtracting 90 degrees turns the arrow's local up
			// toward the target within the XY plane.
			_transform.eulerAngles = new Vector3(0, 0, Mathf.Atan2(positionTo.y - pPosition.y, positionTo.x - pPosition.x) * Mathf.Rad2Deg - 90);

			Lerp(0f);

			float distance = Mathf.Abs(positionTo[pOrientation.downIndex] - positionFrom[pOrientation.downIndex]);
			time = 0f;
			// Example: ground with a distance of 3 gives 3 / (1 + 0.3) ≈ 2.31 s. With no ground
			// the distance is 4 − 1 = 3, so 3 / 3 = 1 s. The Max keeps a zero distance from
			// dividing by zero below.
			timeTotal = distance / (death ? DEATH_SPEED : SPEED + (distance * 0.1f));
			timeTotal = Mathf.Max(timeTotal, 0.0001f);
			timeTotalInverse = 1f / timeTotal;
		}

		private void Lerp(float pRatio)
		{
			float ratioEased = (death ? TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.QuadraticIn) : TweenHelper.Ease(0f, 1f, pRatio, TweenHelper.EaseType.BounceOut));
			_transform.position = Vector3.Lerp(positionFrom, positionTo, ratioEased);
		}
	}
}
