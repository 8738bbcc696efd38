/*
 * Camera behaviours driven through a PlayMakerFSM, whose variables supply the drian and
 * targetTrain objects, the ready position and the initial orthographic size. While the look flag
 * is set, LateUpdate eases the camera each frame toward the larger x of drian and targetTrain.
 * MoveReadyPosition, MoveRightFit, MoveEnemyPosition and Gachoon each clear that flag first, so
 * following does not pull the camera back. Gachoon runs a three-cycle zoom coroutine and ends by
 * sending COROUTINE FINISHED to the FSM.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CameraFSM : MonoBehaviour
{
    // Unityが持つFSMスクリプト.

    public PlayMakerFSM fsm;

    // カメラの初期Orthographicサイズ.
    float initOrthographicSize;

    // ドリアンを見るフラグ.
    bool doLookDrian = false;

	void Awake ()
    {
        // PlayMakerFSM.
        DebugUtils.Assert(fsm != null);

        this.doLookDrian = false;
	}

    private void LateUpdate()
    {
        // Following runs in LateUpdate, after the Update calls of the frame have moved the tracked
        // objects.
        if (this.doLookDrian)
        {
            this.UpdateLookDrian();
        }
    }

    /// <summary>
    /// ドリアンを見る.
    /// </summary>
    void StartLookDrian()
    {
        this.doLookDrian = true;
    }

    /// <summary>
    /// ドリアンを見るのをやめる.
    /// </summary>
    void StopLookDrian()
    {
        this.doLookDrian = false;
    }

    /// <summary>
    /// ガチョーンアクションをする.
    /// </summary>
    void Gachoon()
    {
        this.StopLookDrian();
        StartCoroutine(CoGachoon());
    }

    /// <summary>
    /// ガチョーンアクションをするコルーチン.
    /// </summary>
    /// <returns>IEnumerator</returns>
    IEnumerator CoGachoon()
    {
        Camera myCamera = gameObject.camera;
        // The starting size comes from the FSM variable, not from the camera, and is the size each
        // zoom cycle returns to.
        float initOrthographicSize = this.fsm.FsmVariables.GetFsmFloat("initOrthographicSize").Value;
        Vector3 initCameraLocalPosition = myCamera.transform.localPosition;

        // 初期化.
        int count = 3;
        float zoomSize = 2.5f;
        float speed = 5.0f;
        float moveRange = 0.0f;

        // オルソサイズ.
        float size = initOrthographicSize;

        // 画面にフィットするスクリプトを取得する.
        FitScreen[] fit_screens = GetComponentsInChildren<FitScreen>();
        // Only FitScreen components that were enabled are collected, switched off for the zoom and
        // switched back on afterwards, so ones already disabled stay disabled.
        List<FitScreen> fit_screen_available = new List<FitScreen>();

        // 有効なスクリプトだけ取り出す.
        foreach (FitScreen item in fit_screens)
        {
            if (item.enabled) fit_screen_available.Add(item);
        }
        // 全て無効にする.
        foreach (FitScreen item in fit_screen_available)
        {
            item.enabled = false;
        }

        // Runs three cycles at 5 units per second. From a size of 5, each shrink to 2.5 and return
        // takes about 0.5 + 0.5 seconds, about 3 seconds in all. Each loop stops only after
        // crossing its bound, so the size can end slightly past 2.5 or the start value.
        for (int j = 0; j < count; j++)
        {
            // 動かす向き.
            Vector3 dir = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), UnityEngine.Random.Range(-1.0f, 1.0f), 0.0f);

            // zoomSizeまで縮める.
            while (size > zoomSize)
            {
                // Each step waits one frame first, so the first size change happens on the next
                // frame.
                yield return 0;
                size -= speed * Time.deltaTime;
                myCamera.orthographicSize = size;
                // The camera moves along dir while shrinking and back by the same per-second
                // amount while growing. The saved local position is restored after the cycles in
                // any case.
                myCamera.transform.localPosition += dir * moveRange * Time.deltaTime;
            }
                
            // 元に戻す.
            while (size < initOrthographicSize)
            {
                yield return 0;
                size += speed * Time.deltaTime;
                myCamera.orthographicSize = size;
                myCamera.transform.localPosition -= dir * moveRange * Time.deltaTime;
            }
        }
        // 初期設定に戻す.
        myCamera.transform.localPosition = initCameraLocalPosition;

        // 全て戻す.
        foreach (FitScreen item in fit_screen_available)
        {
            // Once FitScreen is restored, the FSM receives COROUTINE FINISHED so its waiting state
            // can continue.
            item.enabled = true;
        }

        // FSM戻す.
        fsm.SendEvent("COROUTINE FINISHED");
    }

    /// <summary>
    /// カメラを準備位置に移動する.
    /// </summary>
    void MoveReadyPosition()
    {
        this.StopLookDrian();
        // The FSM's readyCameraRightPosition object marks where the camera's right edge should end
        // up.
        GameObject cameraPosition = this.fsm.FsmVariables.GetFsmGameObject("readyCameraRightPosition").Value;
        MoveRightFit(cameraPosition.transform.position);
    }

    /// <summary>
    /// カメラ右端を合わせる.
    /// </summary>
    /// <param name="right">Vector3 目標X値.</param>
    void MoveRightFit(Vector3 right)
    {
        this.StopLookDrian();
        // The world points of the viewport's bottom-right and bottom-left corners give the view
        // width; half of it is the distance from center to right edge. For a 10-unit-wide view and
        // right.x = 20, the camera moves to x = 15 and keeps its y and z.
        Vector3 rightv = camera.ViewportToWorldPoint(new Vector3(1f, 0f, transform.position.z));
        Vector3 leftv = camera.ViewportToWorldPoint(new Vector3(0f, 0f, transform.position.z));
        float distance = Vector3.Distance(rightv, leftv)/2f;
        Vector3 v = new Vector3(right.x - distance, transform.position.y, transform.position.z);
        transform.position = v;
    }

    /// <summary>
    /// ターゲットの列車を中心にカメラを移動する.
    /// </summary>
    void MoveEnemyPosition()
    {
        this.StopLookDrian();
        GameObject targetTrain = this.fsm.FsmVariables.GetFsmGameObject("targetTrain").Value;
        // Centers on the target train's x, forces y to 0 and keeps the camera's z.
        Vector3 position = new Vector3(targetTrain.transform.position.x, 0, transform.position.z);
        transform.position = position;
    }

    //==========================  ドリアンを見る部分 =================================

    Vector3 GetDrianPosition()
    {
        // Returns whichever x is larger, drian's or targetTrain's, with y set to 0 and the
        // camera's z. For example, drian at x 3 and the train at x 5 gives x 5.
        GameObject drian = this.fsm.FsmVariables.GetFsmGameObject("drian").Value;
        GameObject targetTrain = this.fsm.FsmVariables.GetFsmGameObject("targetTrain").Value;

        Vector3 position;

        // ドリアンの方が左に来る場合、targetの先頭車両のX座標に合わせる.
        if (drian.transform.position.x < targetTrain.transform.position.x)
        {
            position = new Vector3(targetTrain.transform.position.x, 0, transform.position.z);
        }
        // それ以外の場合、ドリアンのX座標に合わせる.
        else
        {
            position = new Vector3(drian.transform.position.x, 0, transform.position.z);
        }

        return position;
    }

    void UpdateLookDrian()
    {
        var position = GetDrianPosition();
        Vector3 vector = position - transform.position;
        // Closes 5 × deltaTime of the remaining gap each frame, an exponential ease. At 60 fps
        // that is about 8% of the distance per frame.
        transform.position += vector * Time.deltaTime * 5.0F;
    }

    void SetDrianVector3()
    {
        // Makes the same choice as GetDrianPosition, but stores the result in the FSM Vector3
        // variable drianVecter3 instead of returning it.
        GameObject drian = this.fsm.FsmVariables.GetFsmGameObject("drian").Value;
        GameObject nexttrain = this.fsm.FsmVariables.GetFsmGameObject("targetTrain").Value;

        Vector3 position;

        // ドリアンの方が左に来る場合、targetの先頭車両のX座標に合わせる.
        if (drian.transform.position.x < nexttrain.transform.position.x)
        {
            position = new Vector3(nexttrain.transform.position.x, 0, transform.position.z);
        }
        // それ以外の場合、ドリアンのX座標に合わせる.
        else
        {
            position = new Vector3(drian.transform.position.x, 0, transform.position.z);
        }

        this.fsm.FsmVariables.GetFsmVector3("drianVecter3").Value = position;
    }
}
