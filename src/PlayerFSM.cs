/*
 * Animates a character ("okome") while the PlayMaker FSM stays in the state that was active when
 * StartMove ran. MovingTask starts two coroutines that share fields. OkomeStateTask runs a random
 * state machine that queues Spine animations and walks the character. OkomeSerifTask sends speech
 * events to a second FSM. Trigger events against ScreenCollider keep inCamera up to date. Walking
 * off screen switches the state to DOUP, and the Spine End handler later clears isDouping so the
 * state can go on. When the FSM leaves the captured state, both tasks stop and the position is
 * restored.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerFSM : MonoBehaviour {
    /// <summary>
    /// Speech event names. The 2/7/15/36 SEC events are each picked at most once per run, inside
    /// the elapsed-time windows tested in OkomeSerifTask.
    /// </summary>
    static readonly string EVENT_SERIF_RANDOM = "SERIF RANDOM";
    static readonly string EVENT_SERIF_2SEC = "SERIF 2SEC";
    static readonly string EVENT_SERIF_7SEC = "SERIF 7SEC";
    static readonly string EVENT_SERIF_15SEC = "SERIF 15SEC";
    static readonly string EVENT_SERIF_36SEC = "SERIF 36SEC";

    static readonly string ANIM_OKOME_READY = "okome/ready";
    static readonly string ANIM_OKOME_DOWN = "okome/down";
    static readonly string ANIM_OKOME_DOWN_LOOK = "okome/down_look";
    static readonly string ANIM_OKOME_DOWN_NOTLOOK = "okome/down_not_look";
    static readonly string ANIM_OKOME_UP = "okome/up";
    static readonly string ANIM_OKOME_UP_LOOK = "okome/up_look";
    static readonly string ANIM_OKOME_UP_NOTLOOK = "okome/up_not_look";
    static readonly string ANIM_OKOME_LOOK = "okome/look";
    static readonly string ANIM_OKOME_NOTLOOK = "okome/not_look";
    static readonly string ANIM_OKOME_WALK = "okome/walk";
    /// <summary>
    /// OnAnimationEnd compares the finished animation's name to this exact string, so it must match
    /// the Spine data name.
    /// </summary>
    static readonly string ANIM_OKOME_DOUP = "okome_doup";

    /// <summary>
    /// Time.deltaTime is scaled by this and summed as MoveTowards' distance from the step start, so
    /// walking covers 0.5 world units per second.
    /// </summary>
    static readonly float OKOME_WALK_SPEED = 0.5f;

    /// <summary>
    /// Seconds that isSerifing stays true after each speech event.
    /// </summary>
    static readonly float SERIF_TIME = 2.0f;

    enum OkomeState {
        INIT, UP, DOWN, LOOK, WALK, DOUP,
    }

    public PlayMakerFSM fsm;
    public SkeletonAnimation skeleton;
    public SkeletonUtilityBone okomeFurafuraScale;
    public GameObject rootBone;

    /// <summary>
    /// The FSM state name captured in StartMove; movement continues only while the FSM's active
    /// state still has this name.
    /// </summary>
    private string movingState;
    private OkomeState okomeState;
    private PlayMakerFSM serifFsm;
    private GameObject timer;
    private Vector3 startPosition;
    private GameObject screenCollider;
    /// <summary>
    /// Counts how many enters from the screen collider are still unmatched by exits, so inCamera
    /// turns false only when the count gets back to zero.
    /// </summary>
    private int inCameraCount;
    private bool inCamera;
    /// <summary>
    /// Set by the speech task and read by the state task to choose the look or not-look animation.
    /// </summary>
    private bool isSerifing;
    /// <summary>
    /// Opened by the state task only during the middle part of each pose, so speech starts only
    /// then.
    /// </summary>
    private bool enableSerif;
    /// <summary>
    /// Set on entering DOUP and cleared by OnAnimationEnd; DOUP waits on it.
    /// </summary>
    private bool isDouping;
	
    void Awake() {
        DebugUtils.Assert(fsm != null);
        DebugUtils.Assert(skeleton != null);
        DebugUtils.Assert(okomeFurafuraScale != null);
        DebugUtils.Assert(rootBone != null);
        // Found by name, so the scene needs an object named ScreenCollider.
        screenCollider = GameObject.Find("ScreenCollider");
        DebugUtils.Assert(screenCollider != null);

        inCameraCount = 0;
        inCamera = false;
    }

    void OnTriggerEnter(Collider other) {
        // Only the screen collider counts; other colliders are ignored.
        if(screenCollider == other.gameObject) {
            inCameraCount++;
            inCamera = true;
        }
    }
    void OnTriggerStay(Collider other) {
    }
    void OnTriggerExit(Collider other) {
        if(screenCollider == other.gameObject) {
            inCameraCount--;
            // For example, two enters and one exit leave the count at 1, so inCamera stays true.
            if(inCameraCount == 0) {
                inCamera = false;
            }
        }
    }

    /// <summary>
    /// Needs the FSM variable "serif" to reference an object with a PlayMakerFSM, which then
    /// receives the speech events.
    /// </summary>
    private void StartMove() {
        movingState = fsm.ActiveStateName;
        okomeState = OkomeState.INIT;
        serifFsm = fsm.FsmVariables.GetFsmGameObject("serif").Value.GetComponent<PlayMakerFSM>();
        StartCoroutine(MovingTask());
    }

    private IEnumerator MovingTask() {
        Debug.Log("Okome Moving Start");

        timer = GameObject.Find("Timer");
        DebugUtils.Assert(timer != null);
        startPosition = transform.position;

        isSerifing = false;
        enableSerif = false;
        isDouping = false;
        // Subscribed for this run and removed after both tasks stop, so handlers don't pile up
        // over repeated runs.
        skeleton.state.End += OnAnimationEnd;
        okomeFurafuraScale.scale = false;

        // Started by name because StopCoroutine(string) only stops coroutines that were started by
        // name.
        StartCoroutine("OkomeSerifTask");
        StartCoroutine("OkomeStateTask");

        // float.MaxValue leaves no practical time limit, so this returns only once the FSM leaves
        // the captured state.
        yield return StartCoroutine(WaitMovingState(float.MaxValue));

        StopCoroutine("OkomeStateTask");
        StopCoroutine("OkomeSerifTask");

        okomeFurafuraScale.scale = false;
        skeleton.state.End -= OnAnimationEnd;
        // Walking and DOUP move the transform, so the position is restored for the next run.
        transform.position = startPosition;

        Debug.Log("Okome Moving Finish");
    }

    /// <summary>
    /// Spine raises End for every animation that ends; only the doup animation ends the DOUP wait.
    /// </summary>
    private void OnAnimationEnd(Spine.AnimationState state, int trackIndex) {
        string ani = state.GetCurrent(trackIndex).Animation.Name;
        if(ani == ANIM_OKOME_DOUP) {
            isDouping = false;
        }
    }

    private IEnumerator OkomeSerifTask() {
        float time = 0.0f;
        float wait = 0.0f;

        // The first line comes after a random 1–6 s delay. The time variable adds up every wait,
        // so it tracks seconds since this task started.
        wait = rand(1.0f, 6.0f);
        yield return new WaitForSeconds(wait);
        time += wait;
        string send_event = string.Empty;
        bool done2sec = false;
        bool done7sec = false;
        bool done15sec = false;
        bool done36sec = false;
        while(true) {
            switch(okomeState) {
                case OkomeState.UP:
                case OkomeState.DOWN:
                case OkomeState.LOOK:
                    // Speech is allowed only while the state task has opened it; otherwise this
                    // polls every 0.01 s.
                    if(!enableSerif) {
                        wait = 0.01f;
                        yield return new WaitForSeconds(wait);
                        time += wait;
                        break;
                    }

                    send_event = EVENT_SERIF_RANDOM;
                    // With a 50% chance, the first time window that hasn't fired and contains the
                    // elapsed time is used instead of a random line. For example, at 8 s the 2 SEC
                    // line is picked if it hasn't fired, and otherwise the 7 SEC line. At exactly
                    // 30 s no window matches, so the line stays random.
                    if(rand() < 0.5f) {
                        if(!done2sec && 0.0f < time && time < 9.0f) {
                            done2sec = true;
                            send_event = EVENT_SERIF_2SEC;
                        }
                        else if(!done7sec && 2.0f < time && time < 15.0f) {
                            done7sec = true;
                            send_event = EVENT_SERIF_7SEC;
                        }
                        else if(!done15sec && 7.0f < time && time < 30.0f) {
                            done15sec = true;
                            send_event = EVENT_SERIF_15SEC;
                        }
                        else if(!done36sec && 30.0f < time) {
                            done36sec = true;
                            send_event = EVENT_SERIF_36SEC;
                        }
                    }

                    Debug.Log("Serif SendEvent:" + send_event);

                    // isSerifing stays true for SERIF_TIME so the state task queues look
                    // animations. A 2–5 s pause follows before the next line.
                    isSerifing = true;
                    serifFsm.SendEvent(send_event);
                    wait = SERIF_TIME;
                    yield return new WaitForSeconds(wait);
                    time += wait;
                    isSerifing = false;

                    wait = rand(2.0f, 5.0f);
                    yield return new WaitForSeconds(wait);
                    time += wait;
                    break;
                default:
                    wait = 0.1f;
                    yield return new WaitForSeconds(wait);
                    time += wait;
                    break;
            }
        }
    }

    /// <summary>
    /// Each pass picks the next state and sets up to three animation names plus a pose length,
    /// anim_wait. The shared tail after the switch then plays them. WALK and DOUP don't set
    /// anim_wait. The previous pose always leaves it at or below zero, so those states skip the
    /// tail.
    /// </summary>
    private IEnumerator OkomeStateTask() {
        float walk_add_x = 0.0f;
        float anim_wait = 0.0f;
        string anim_start = null;
        string anim_serif = null;
        string anim_notserif = null;
        while(true) {
            switch(okomeState) {
                case OkomeState.INIT:
                    // INIT has no lead-in animation; it goes straight to the UP poses for 2–4 s.
                    Debug.Log("OkomeState: INIT -> UP");
                    okomeState = OkomeState.UP;
                    anim_start = null;
                    anim_serif = ANIM_OKOME_UP_LOOK;
                    anim_notserif = ANIM_OKOME_UP_NOTLOOK;
                    anim_wait = rand(2.0f, 4.0f);
                    break;
                case OkomeState.UP:
                    // A second, independent draw follows a miss, so UP goes to DOWN 66%, WALK
                    // about 17% (0.34 × 0.5), and stays UP about 17%.
                    if(rand() < 0.66f) {
                        Debug.Log("OkomeState: UP -> DOWN");
                        okomeState = OkomeState.DOWN;
                        anim_start = ANIM_OKOME_DOWN;
                        anim_serif = ANIM_OKOME_DOWN_LOOK;
                        anim_notserif = ANIM_OKOME_DOWN_NOTLOOK;
                        anim_wait = rand(2.0f, 4.0f);
                    }
                    else if(rand() < 0.5f) {
                        Debug.Log("OkomeState: UP -> WALK");
                        okomeState = OkomeState.WALK;
                        skeleton.state.SetAnimation(0, ANIM_OKOME_WALK, true);
                    }
                    else {
                        Debug.Log("OkomeState: UP -> UP");
                        anim_start = null;
                        anim_wait = rand(2.0f, 4.0f);
                    }
                    break;
                case OkomeState.DOWN:
                    // DOWN uses the same 66/17/17 split, with LOOK in the WALK position.
                    if(rand() < 0.66f) {
                        Debug.Log("OkomeState: DOWN -> UP");
                        okomeState = OkomeState.UP;
                        anim_start = ANIM_OKOME_UP;
                        anim_serif = ANIM_OKOME_UP_LOOK;
                        anim_notserif = ANIM_OKOME_UP_NOTLOOK;
                        anim_wait = rand(2.0f, 4.0f);
                    }
                    else if(rand() < 0.5f) {
                        Debug.Log("OkomeState: DOWN -> LOOK");
                        okomeState = OkomeState.LOOK;
                        anim_start = ANIM_OKOME_LOOK;
                        // LOOK clears the repeating animations, so only its lead-in plays. Staying
                        // in LOOK keeps them null.
                        anim_serif = null;
                        anim_notserif = null;
                        anim_wait = rand(2.0f, 4.0f);
                    }
                    else {
                        Debug.Log("OkomeState: DOWN -> DOWN");
                        anim_start = null;
                        anim_wait = rand(2.0f, 4.0f);
                    }
                    break;
                case OkomeState.LOOK:
                    // LOOK goes to DOWN 50%, WALK 25% and stays 25%.
                    if(rand() < 0.5f) {
                        Debug.Log("OkomeState: LOOK -> DOWN");
                        okomeState = OkomeState.DOWN;
                        // From LOOK, the down not-look animation is the lead-in.
                        anim_start = ANIM_OKOME_DOWN_NOTLOOK;
                        anim_serif = ANIM_OKOME_DOWN_LOOK;
                        anim_notserif = ANIM_OKOME_DOWN_NOTLOOK;
                        anim_wait = rand(2.0f, 4.0f);
                    }
                    else if(rand() < 0.5f) {
                        Debug.Log("OkomeState: LOOK -> WALK");
                        okomeState = OkomeState.WALK;
                        skeleton.state.SetAnimation(0, ANIM_OKOME_WALK, true);
                    }
                    else {
                        Debug.Log("OkomeState: LOOK -> LOOK");
                        anim_start = null;
                        anim_wait = rand(2.0f, 4.0f);
                    }
                    break;
                case OkomeState.WALK:
                    okomeFurafuraScale.scale = true;
                    // The ±2 bias is drawn once per WALK, so successive steps drift the same way.
                    walk_add_x = 2.0f * (rand() < 0.5f ? 1 : -1);
                    while(true) {
                        if(inCamera) {
                            Vector3 start = transform.position;
                            float x = start.x;
                            float y = start.y;
                            // The offset is ±(1–3) plus the bias. With +2 a step moves x by -1..1
                            // or 3..5.
                            x += rand(1.0f, 3.0f) * (rand() < 0.5f ? 1 : -1) + walk_add_x;
                            y += rand(-0.1f, -2.0f);
                            Vector3 target = new Vector3(x, y, start.z);

                            Debug.Log("Okome Walk start: " + start + ", target: " + target);

                            float time = 0.0f;
                            // A step ends within 0.01 of its target, or as soon as the character
                            // leaves the camera. The next loop pass then takes the DOUP branch.
                            while(inCamera && Vector3.Distance(transform.position, target) > 0.01f) {
                                time += Time.deltaTime * OKOME_WALK_SPEED;
                                transform.position = Vector3.MoveTowards(start, target, time);

                                // Scale grows by 0.15 per unit the character is below its start
                                // height. For example, 2 units lower gives 1.3.
                                float scele = (startPosition.y - transform.position.y) * 0.15f + 1.0f;
                                okomeFurafuraScale.transform.localScale = new Vector3(scele, scele, 1.0f);
                                yield return 0;
                            }
                        }
                        else {
                            // WALK is left only through this branch, when the character is off
                            // screen. It then plays the doup animation once and moves to the
                            // screen's horizontal centre at the start height.
                            Debug.Log("OkomeState: WALK -> DOUP");
                            okomeState = OkomeState.DOUP;
                            isDouping = true;

                            skeleton.state.ClearTrack(0);
                            yield return new WaitForSeconds(0.5f);
                            skeleton.state.SetAnimation(0, ANIM_OKOME_DOUP, false);
                            okomeFurafuraScale.transform.localScale = Vector3.one;
                            yield return new WaitForSeconds(0.1f);
                            okomeFurafuraScale.scale = false;
                            Vector3 center = new Vector3(
                                Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, startPosition.z)).x, 
                                startPosition.y, startPosition.z);

                            // 本体bone補正
                            center -= new Vector3(rootBone.transform.localPosition.x, 0.0f, 0.0f);

                            // x and y come from the centre, but z is set to 0.01 less than the
                            // Timer object's z.
                            transform.position = new Vector3(center.x, center.y, timer.transform.position.z - 0.01f);
                            break;
                        }
                    }
                    yield return 0;
                    break;
                case OkomeState.DOUP:
                    // Until OnAnimationEnd clears isDouping, each pass just yields a frame. Then
                    // it waits 2–4 s, restores the start position, plays ready, and waits 1 s
                    // before UP. UP reuses the animation names left from the last pose.
                    if(!isDouping) {
                        yield return new WaitForSeconds(rand(2.0f, 4.0f));
                        Debug.Log("OkomeState: DOUP -> UP");
                        transform.position = startPosition;
                        skeleton.state.SetAnimation(0, ANIM_OKOME_READY, false);
                        yield return new WaitForSeconds(1.0f);
                        okomeState = OkomeState.UP;
                    }
                    break;
                default:
                    Debug.Log("Invalid okome state: " + okomeState);
                    okomeState = OkomeState.UP;
                    transform.position = startPosition;
                    break;
            }

            // Shared pose tail: the lead-in is queued and runs for 0.666 s. Then every 0.1 s it
            // queues the look or not-look animation, depending on isSerifing, while speech is
            // open. For example, anim_wait 3 leaves 2.334 s, which takes 24 steps. After speech
            // closes, the tail waits for any current line to end, so a state change never cuts it
            // off.
            if(anim_wait > 0.0f) {
                if(anim_start != null) {
                    skeleton.state.AddAnimation(0, anim_start, false, 0.0f);
                }
                yield return new WaitForSeconds(0.666f);
                anim_wait -= 0.666f;

                enableSerif = true;
                while(anim_wait > 0.0f) {
                    if(isSerifing) {
                        if(anim_serif != null) {
                            skeleton.state.AddAnimation(0, anim_serif, false, 0.0f);
                        }
                    }
                    else {
                        if(anim_notserif != null) {
                            skeleton.state.AddAnimation(0, anim_notserif, false, 0.0f);
                        }
                    }
                    yield return new WaitForSeconds(0.1f);
                    anim_wait -= 0.1f;
                }
                enableSerif = false;

                while(isSerifing) {
                    yield return new WaitForSeconds(0.01f);
                }
            }

            // The one-frame yield stops passes that don't wait, such as DOUP while isDouping is
            // set, from looping within one frame.
            yield return 0;
        }
    }

    private IEnumerator WaitMovingState(float time) {
        // Also ends when the time budget runs out, which float.MaxValue makes unreachable in
        // practice.
        while(time > 0.0f && IsMovingState()) {
            yield return 0;
            time -= Time.deltaTime;
        }
    }

    private bool IsMovingState() {
        // A null name means StartMove never ran, so the FSM is treated as not moving.
        if(movingState == null) return false;
        return movingState == fsm.ActiveStateName;
    }

    private float rand() {
        return UnityEngine.Random.value;
    }
    private float rand(float min, float max) {
        return UnityEngine.Random.Range(min, max);
    }
}
