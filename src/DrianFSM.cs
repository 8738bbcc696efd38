/*
 * Drives one character sprite leftward toward a target train in timed phases kept in step with its
 * Spine animations. StartMoveDrian resets the position, subscribes two animation callbacks and
 * starts the CoMoveDrian coroutine; StopMoveDrian stops it and unsubscribes. The coroutine reads
 * the target GameObject and an integer result from the PlayMaker FSM's variables. It then runs a
 * start roll, a steady roll and a wait for an animation signal, and finishes with success or one
 * of two failure animations. The shared joinWait flag is set by the coroutine and cleared by the
 * animation callbacks.
 */
using UnityEngine;
using System.Collections;

public class DrianFSM : MonoBehaviour {
	public PlayMakerFSM fsm;
	public SkeletonAnimation skeleton;

	private readonly string ANIM_ROLLING_START = "drian/rolling_start";
	private readonly string ANIM_ROLLING = "drian/rolling";
	private readonly string ANIM_SUCCESS = "drian/success";
	private readonly string ANIM_FAIL_SHORT = "drian/fail_short";
	private readonly string ANIM_FAIL_LONG = "drian/fail_long";

	private readonly string EVENT_JOIN = "anim_join";
	private readonly string EVENT_START_FINISH = "start_finish";
	
	private Vector3 initPosition;
	
	private bool joinWait;
	
	// Use this for initialization
	void Awake () {
		DebugUtils.Assert(fsm != null);
		DebugUtils.Assert(skeleton != null);
		
		initPosition = transform.position;
	}

	private void StartMoveDrian()
	{
		Debug.Log("Start Move Drian");
		
		ResetPosition();
		
		// These handlers are added on every StartMoveDrian and removed only in StopMoveDrian, so
		// the two calls must alternate or each event would be handled more than once.
		skeleton.state.Event += OnDrianAnimEvent;
		skeleton.state.End += OnDrianAnimEnd;
		
		joinWait = false;
		
		skeleton.state.SetAnimation(0, ANIM_ROLLING_START, false);
		// Started by name so that StopCoroutine with the same string can stop it; the string form
		// of StopCoroutine does not stop coroutines started from an IEnumerator.
		StartCoroutine("CoMoveDrian");
	}
	
	
	private void StopMoveDrian()
	{
		Debug.Log("Stop Move Drian");
		
		StopCoroutine("CoMoveDrian");
		
		skeleton.state.Event -= OnDrianAnimEvent;
		skeleton.state.End -= OnDrianAnimEnd;
	}
	
	private IEnumerator CoMoveDrian()
	{
		Debug.Log("CoMoveDrian Start");
		
		Vector3 enemy_position = GetEnemyPosition();
		int result = GetTimerResult();
		
		// Distances below are in pixels and times in frames at 60 fps; multiplying by 0.01 turns
		// 100 pixels into one world unit.
		float pixle_scale = 0.01f;
		
		float rolling_start_frame = 114;
		// 114 frames is 1.9 s over 10 units, about 5.26 units/s. The result phase is 154 frames
		// (about 2.57 s) over 5.4 units, and one roll cycle is 48 frames (0.8 s) over 3.6 units,
		// or 4.5 units/s.
		float rolling_start_time = rolling_start_frame / 60f;
		float rolling_start_length = 1000 * pixle_scale;
		float rolling_start_speed = rolling_start_length / rolling_start_time;
		
		float result_frame = 154;
		float result_time = result_frame / 60f;
		float result_length = 540 * pixle_scale;
		float result_speed = result_length / result_time;
		
		float rolling_one_frame = 48;
		float rolling_one_time = rolling_one_frame / 60f;
		float rolling_one_length = 360 * pixle_scale;
		// The steady-roll distance is what remains after the start roll, the result move and half
		// a roll cycle. Starting at x = 30 with the enemy at x = 0, it is 30 - 10 - 5.4 - 1.8 =
		// 12.8 units. A non-positive value makes the steady-roll loop end at once.
		float rolling_length = transform.position.x - enemy_position.x - rolling_start_length - result_length - (rolling_one_length/2f);
		float rolling_speed = rolling_one_length / rolling_one_time;
		
		float time = rolling_start_time;
		
		Vector3 start_pos = transform.position;
		Vector3 target = new Vector3(start_pos.x - rolling_start_length, 
		                             transform.position.y, 
		                             transform.position.z);
		
		joinWait = true;
		
		// Movement is speed times frame time until the countdown runs out, so the distance covered
		// can exceed 10 units by up to one frame's step.
		while (time > 0f)
		{
			Vector3 pos = transform.position + Vector3.left * rolling_start_speed * Time.deltaTime;
			transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
			
			time -= Time.deltaTime;
			yield return 0;
		}
		
		skeleton.state.SetAnimation(0, ANIM_ROLLING, true);
		
		start_pos = transform.position;
		target = new Vector3(start_pos.x - rolling_length, 
		                     transform.position.y, 
		                     transform.position.z);
		
		while (target.x < transform.position.x)
		{
			Vector3 pos = transform.position + Vector3.left * rolling_speed * Time.deltaTime;
			transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
			
			yield return 0;
		}
		
		time = rolling_one_time * 1.5f;
		
		// Set again here because an animation event during the earlier phases may already have
		// cleared it.
		joinWait = true;
		
		// Keeps rolling until joinWait is cleared or 1.2 s (1.5 roll cycles) pass, whichever comes
		// first. An anim_join or start_finish event clears it, as does the end of any animation on
		// the skeleton.
		while (joinWait && time > 0f)
		{
			Vector3 pos = transform.position + Vector3.left * rolling_speed * Time.deltaTime;
			transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
			
			time -= Time.deltaTime;
			yield return 0;
		}
		
		// A negative FSM result leaves the sprite where it stands and plays the short failure
		// animation.
		if (result < 0)
		{
			skeleton.state.SetAnimation(0, ANIM_FAIL_SHORT, false);
		}
		else
		{			
			// Speed is recomputed from the actual remaining gap, so after result_time the x
			// position reaches the enemy's x whatever distance the earlier phases left. The
			// success and long-failure branches differ only in the animation played.
			result_speed = (transform.position.x - enemy_position.x) / result_time;
			
			time = result_time;
			
			start_pos = transform.position;
			target = new Vector3(start_pos.x - result_length, 
			                     transform.position.y, 
			                     transform.position.z);
			
			if (result > 0)
			{
				skeleton.state.SetAnimation(0, ANIM_FAIL_LONG, false);
				
				while (time > 0f)
				{
					Vector3 pos = transform.position + Vector3.left * result_speed * Time.deltaTime;
					transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
					
					time -= Time.deltaTime;
					yield return 0;
				}
			}
			else
			{
				skeleton.state.SetAnimation(0, ANIM_SUCCESS, false);

				while (time > 0f)
				{
					Vector3 pos = transform.position + Vector3.left * result_speed * Time.deltaTime;
					transform.position = new Vector3(pos.x, transform.position.y, transform.position.z);
					
					time -= Time.deltaTime;
					yield return 0;
				}
			}
		}
		
		Debug.Log("CoMoveDrian Finish");
	}
	
	private void OnDrianAnimEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		if (e.Data.name == EVENT_JOIN || e.Data.name == EVENT_START_FINISH)
		{
			if (joinWait)
			{
				joinWait = false;
			}
		}
	}
	
	private void OnDrianAnimEnd (Spine.AnimationState state, int trackIndex)
	{
		if (joinWait)
		{
			joinWait = false;
		}
	}
	
	private Vector3 GetEnemyPosition()
	{
		// Only the x of the returned vector is used by CoMoveDrian; y is zeroed and z is taken
		// from this object.
		GameObject enemy = fsm.FsmVariables.GetFsmGameObject("targetTrain").Value;
		Vector3 enemy_pos = new Vector3(enemy.transform.position.x, 0, transform.position.z);
		return enemy_pos;
	}
	
	
	private int GetTimerResult()
	{
		return fsm.FsmVariables.GetFsmInt("result").Value;
	}
	
	private void ResetPosition()
	{
		transform.position = initPosition;
	}
}
