/*
 * Moves transforms horizontally over several frames, using coroutines run on one shared
 * TELROZOTween object. Each MoveToLocation overload runs DoMoveToLocation on Instance, waits for
 * it, then invokes its callback, passing the supplied data when there is any. Instance creates
 * that object on first use.
 */
using UnityEngine;
using System.Collections;
/// <summary>
/// Class to aid in controlling movement sequences
/// </summary>
public class TELROZOTween : MonoBehaviour
{
	private static TELROZOTween _instance;
	public static TELROZOTween Instance { get {
			if( null == _instance )
			{
				// Any existing TELROZOTween objects are destroyed rather than reused, so the first
				// access leaves a freshly created one.
				TELROZOTween[] prev_instances = FindObjectsOfType<TELROZOTween>();
				foreach( TELROZOTween i in prev_instances )
				{
					Destroy(i.gameObject);
				}

                GameObject go = new GameObject("TELROZOTween");
                _instance = go.AddComponent<TELROZOTween>();
			}

            return _instance;
        }
    }
	
	#region Coroutines 
	// Movement methods
	public static IEnumerator MoveToLocation( Transform source, Vector3 target_pos, float speed, bool off_screen = false, System.Action OnComplete = null, bool accelerate = true)
	{
        // Passes false for accelerate, so this overload moves at full speed from the first frame.
        // Its own accelerate parameter is not read.
        yield return Instance.StartCoroutine(DoMoveToLocation(source, target_pos, speed, off_screen, false));
        if( null != OnComplete )
			OnComplete();

	}

	public static IEnumerator MoveToLocation( Transform source, Vector3 target_pos, eAnimationState data, float speed, bool off_screen = false, System.Action<eAnimationState> OnCompleteEvent = null)
	{
        yield return Instance.StartCoroutine(DoMoveToLocation(source, target_pos, speed, off_screen,true));
		if( null != OnCompleteEvent )
            OnCompleteEvent(data);
	}
	
	public static IEnumerator MoveToLocation( Transform source, Vector3 target_pos, GAME.GameState data, float speed, bool off_screen = false, System.Action<GAME.GameState> OnCompleteEvent = null)
	{
        yield return Instance.StartCoroutine(DoMoveToLocation(source, target_pos, speed, off_screen, true));
        if( null != OnCompleteEvent )
			OnCompleteEvent(data);
	}

    static IEnumerator DoMoveToLocation( Transform source, Vector3 target_pos, float m_walkSpeedMax = 5f, bool off_screen = false, bool accelerate = true )
	{
		// Converts speed to units per second: 5 becomes 300. With acceleration, each frame adds
		// 45, reaching the cap on the seventh frame, where 315 is clamped to 300.
		m_walkSpeedMax *= 60f;
		
		bool m_walking = true;
		float m_acceleration = 45f;
		float m_walkSpeed = 0f;

		float dir = (target_pos.x < source.position.x ? -1f : 1f);
		do
		{
			if( m_walking )
			{
				m_walkSpeed += m_acceleration;
				if( m_walkSpeed > m_walkSpeedMax || !accelerate )
				{
					m_walkSpeed = m_walkSpeedMax;
				}
			}
			else
			{
				// After stopping, speed drops to 0 on the next pass, which moves nothing and ends
				// the loop one frame after arrival.
				m_walkSpeed = 0f;
			}
			
			source.position += new Vector3( dir * m_walkSpeed * Time.deltaTime, 0f, 0f );

			// An off-screen move ignores target_pos and stops once x is at or left of
			// EnemyOffScreenLeft from the first GAMEDATA entry.
			if( off_screen )
			{
				if( source.position.x <= DB.GAMEDATA[0].EnemyOffScreenLeft )
				{
					m_walking = false;
				}
			}
			else
			{
				// Stops once x reaches or passes the target. The position is not snapped back, so
				// it can overshoot by up to one frame's step.
				if( ( source.position.x >= target_pos.x && dir > 0f) ||
				   ( source.position.x <= target_pos.x && dir < 0f ) )
				{
					m_walking = false;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		while( m_walkSpeed > 0f );
	}
	#endregion
}
