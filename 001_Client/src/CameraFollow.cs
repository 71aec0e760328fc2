/*
 * Keeps the camera at a fixed offset from a target transform, taking the offsets and Euler
 * rotation from the current stage config in Start. Each LateUpdate either snaps to the offset
 * (SetValues) or eases toward it in DoFollowTarget, and posCamera carries the eased position from
 * frame to frame. ActiveShake sets the shake flag so that LateUpdate stops moving the camera while
 * the ShakeCamera coroutine jitters it, and then the follow resumes.
 */
using UnityEngine;
using System.Collections;

public class CameraFollow : MonoBehaviour
{
    /// <summary>
    /// These are rates per second: multiplied by Time.deltaTime they give the share of the
    /// remaining gap closed this frame, e.g. 10 × 0.02 s = 0.2.
    /// </summary>
    private const int CameralNormalFollow = 10;
    private const int CameralSpeedFollow = 5;

    public Transform target;
    public float Xdistance = -2f;
    public float Ydistance  = 1.1f;
    public float Zdistance = -5f;
    public bool SetValues = false;
    public float RotCamX;
    public float RotCamY = 40f;
    public float RotCamZ;

    public bool IsSpeedUp;

    public float YMaxDistance = 5;

    Vector3 posCamera;
    Vector3 angleCam;

    /// <summary>
    /// While this is true, LateUpdate leaves the transform to ShakeCamera.
    /// </summary>
    bool shake = false;
    private float _yDistance = 0;

    // Use this for initialization
    void Start()
    {
        Xdistance = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.Xdistance;
        Ydistance = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.Ydistance;
        Zdistance = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.Zdistance;
        RotCamX = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.RotCamX;
        RotCamY = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.RotCamY;
        RotCamZ = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.RotCamZ;

        transform.localPosition = SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StartPos;
        transform.localRotation = Quaternion.Euler(RotCamX, RotCamY, RotCamZ);
        // Sets the world position from the same start point plus the offsets, replacing the
        // localPosition set above, and seeds posCamera for the first follow step.
        SetStartPos(SingletonMonoBehaviour<StageSceneManager>.Instance.CurConfigStageData.StartPos);
    }

    // Update is called once per frame
    void Update()
    {
    }

    void LateUpdate()
    {
        if (target != null)
        {
            if(!shake) //不要动镜头 
            {
                if (SetValues == true)
                {
                    SetFollowTargetValues();
                }
                else
                {
                    DoFollowTarget();
                }
            }
        }
    }

    public void SetStartPos(Vector3 pos)
    {
        posCamera.x = pos.x + Xdistance;
        posCamera.y = pos.y + Ydistance;
        posCamera.z = pos.z + Zdistance;
        transform.position = posCamera;
        _yDistance = posCamera.y - pos.y;
    }

    void DoFollowTarget() {
        if (IsSpeedUp)
        {
            // IsSpeedUp halves the x rate (5 instead of 10), so the camera trails further behind.
            // Mathf.Lerp clamps t to 1, so a frame longer than 0.1 s snaps the camera.
            posCamera.x = Mathf.Lerp(posCamera.x, target.position.x + Xdistance, CameralSpeedFollow * Time.deltaTime);
        }
        else
        {
            posCamera.x = Mathf.Lerp(posCamera.x, target.position.x + Xdistance, CameralNormalFollow * Time.deltaTime);
        }

        // The gap is measured to the raw target y, without Ydistance.
        _yDistance = Mathf.Abs(posCamera.y - target.position.y);

        // With YMaxDistance 5, a camera at y 6 over a target at y 0 has a gap of 6 and catches up
        // at rate 10. A gap under 5 eases slowly at rate 2.
        if (_yDistance < YMaxDistance)
        {
            posCamera.y = Mathf.Lerp(posCamera.y, target.position.y + Ydistance, (CameralSpeedFollow - 3) * Time.deltaTime);
        }
        else {
            posCamera.y = Mathf.Lerp(posCamera.y, target.position.y + Ydistance, CameralNormalFollow * Time.deltaTime);
        }

        // Depth is not eased: z snaps to the offset every frame.
        posCamera.z = target.position.z + Zdistance;
        transform.position = posCamera;
        angleCam.x = RotCamX;
        angleCam.y = RotCamY;
        angleCam.z = RotCamZ;
        transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, angleCam, 5.0f * Time.deltaTime);
    }

    public void SetFollowTargetValues()
    {
        Vector3 posTarget = target.position;
        posCamera.x = posTarget.x + Xdistance;
        posCamera.y = target.position.y + Ydistance;
        posCamera.z = target.position.z + Zdistance;
        transform.position = posCamera;
        angleCam.x = RotCamX;
        angleCam.y = RotCamY;
        angleCam.z = RotCamZ;
        transform.eulerAngles = angleCam;
    }

    public void Reset()
    {
        shake = false;
        // The offsets are applied to the world origin, not to the target.
        posCamera.x = Xdistance;
        posCamera.y = Ydistance;
        posCamera.z = Zdistance;
        transform.position = posCamera;
        angleCam.x = RotCamX;
        angleCam.y = RotCamY;
        angleCam.z = RotCamZ;
        transform.eulerAngles = angleCam;
    }

    public void ActiveShake()
    {
        shake = true;
        StartCoroutine(ShakeCamera());
    }

    IEnumerator ShakeCamera()
    {
        float count = 0;
        Vector3 pos = Vector3.zero;
        // Runs for about 0.2 s of smoothed frame time, one step per frame, and needs a non-null
        // target.
        while (count <= 0.2f)
        {
            count += 1.0f * Time.smoothDeltaTime;
            // posCamera is left untouched, so the follow afterwards eases from its value before
            // the shake.
            pos.x = target.position.x + Xdistance + Random.Range(-0.05f, 0.05f);
            pos.y = target.position.y + Ydistance + Random.Range(-0.05f, 0.05f);
            pos.z = target.position.z + Zdistance;
            transform.position = pos;
            yield return 0;
        }

        // One follow step replaces the last shaken frame before LateUpdate takes over again.
        DoFollowTarget();
        shake = false;
    }
}
