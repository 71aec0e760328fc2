/*
 * Polls Application.internetReachability about once a second and logs each change. When the state
 * moves from NotReachable to any reachable state, it runs CallBackNotReach once and then clears
 * it.
 */
using System;
using UnityEngine;

public class CheckNetWork : Singleton<CheckNetWork>
{

    float detlaTime;

    NetworkReachability currNetState;

    public Action CallBackNotReach;

    public void Start()
    {
        currNetState = Application.internetReachability;
    }

    public void Update()
    {
        // The timer resets to 0 instead of subtracting a second, so each check runs on the first
        // frame after at least a second has accumulated.
        if (detlaTime >= 1.0f)
        {
            detlaTime = 0;
            if (currNetState != Application.internetReachability)
            {
                if (currNetState == NetworkReachability.NotReachable)
                {
                    Log.Debug("网络已连接");
                    if (CallBackNotReach != null)
                    {
                        CallBackNotReach();
                        CallBackNotReach = null;
                    }
                }
                else
                {
                    Log.Debug("网络已断开");
                }
                currNetState = Application.internetReachability;
            }
        }
        else
        {
            detlaTime += Time.deltaTime;
        }
    }
}
