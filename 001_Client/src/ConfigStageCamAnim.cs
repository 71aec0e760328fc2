/*
 * Holds one camera-animation row: start and end position and rotation, timing, FOV, flags and
 * event lists. Reflection reads it from tab-separated text and writes it back out. The Vector3
 * properties pack and unpack the float triples, which lets ChangeAnimReverse swap the endpoints
 * and Copy duplicate them.
 */
using UnityEngine;

public class ConfigStageCamAnim : ConfigBase
{
    public int id;
    public string name;
    public int animStageType;
    public int animObjType;
    public int playerNum;
    public float startTime;
    public float duration;
    public float startPosX;
    public float startPosY;
    public float startPosZ;
    public float endPosX;
    public float endPosY;
    public float endPosZ;
    public float startRotX;
    public float startRotY;
    public float startRotZ;
    public float endRotX;
    public float endRotY;
    public float endRotZ;
    public float FOV = -1;
    public bool isAttachRole;
    public bool isReverve;
    public bool isLoop;
    public string[] triggerEventType;
    public string[] eventParam;

    /// <summary>
    /// Properties are not fields, so the GetFields-based text methods skip them and only write the
    /// underlying floats.
    /// </summary>
    public Vector3 StartMovePos
    {
        get
        {
            return new Vector3(startPosX, startPosY, startPosZ);
        }
        set
        {
            startPosX = value.x;
            startPosY = value.y;
            startPosZ = value.z;
        }
    }

    public Vector3 EndMovePos
    {
        get
        {
            return new Vector3(endPosX, endPosY, endPosZ);
        }
        set
        {
            endPosX = value.x;
            endPosY = value.y;
            endPosZ = value.z;
        }
    }

    public Vector3 StartRot
    {
        get
        {
            return new Vector3(startRotX, startRotY, startRotZ);
        }
        set
        {
            startRotX = value.x;
            startRotY = value.y;
            startRotZ = value.z;
        }
    }

    public Vector3 EndRot
    {
        get
        {
            return new Vector3(endRotX, endRotY, endRotZ);
        }
        set
        {
            endRotX = value.x;
            endRotY = value.y;
            endRotZ = value.z;
        }
    }

    /// <summary>
    /// Swaps the position and rotation endpoints so the animation runs backward. Timing, FOV and
    /// flags are left as they are.
    /// </summary>
    public void ChangeAnimReverse()
    {
        Vector3 temp = StartMovePos;
        StartMovePos = EndMovePos;
        EndMovePos = temp;
        temp = StartRot;
        StartRot = EndRot;
        EndRot = temp;
    }

    /// <summary>
    /// Copies geometry, timing, FOV and flags, but not id, name, playerNum or isLoop, which stay at
    /// their defaults in the copy.
    /// </summary>
    public ConfigStageCamAnim Copy()
    {
        ConfigStageCamAnim newAnim = new ConfigStageCamAnim();
        newAnim.StartMovePos = StartMovePos;
        newAnim.EndMovePos = EndMovePos;
        newAnim.StartRot = StartRot;
        newAnim.EndRot = EndRot;
        newAnim.animObjType = animObjType;
        newAnim.animStageType = animStageType;
        newAnim.duration = duration;
        newAnim.FOV = FOV;
        newAnim.isAttachRole = isAttachRole;
        newAnim.startTime = startTime;
        newAnim.isReverve = isReverve;
        // Both new arrays take eventParam's length, so triggerEventType must be at least as long,
        // and a null eventParam throws. The arrays are new but the strings are shared.
        int evPropLength = eventParam.Length;
        newAnim.eventParam = new string[evPropLength];
        newAnim.triggerEventType = new string[evPropLength];
        for (int i = 0; i < evPropLength; i++)
        {
            newAnim.eventParam[i] = eventParam[i];
            newAnim.triggerEventType[i] = triggerEventType[i];
        }
        return newAnim;
    }

    /// <summary>
    /// Writes every public field in reflection order, tab-separated, so the column order follows
    /// the field declaration order; arrays are joined with ";".
    /// </summary>
    public string ToCSVString()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        System.Reflection.FieldInfo[] props = GetType().GetFields();
        foreach (System.Reflection.FieldInfo pInfo in props)
        {
            sb.Append(ConfigSerDataBase.SetValue(pInfo.GetValue(this)));
            // Every value, the last one included, is followed by a tab, so a row of n fields ends
            // in a tab.
            sb.Append("\t");
        }
        string result = sb.ToString();
        sb.Length = 0;
        sb = null;
        return result;
    }

    /// <summary>
    /// Reads a row written by ToCSVString, each column converted to its field's type. Fewer values
    /// than fields throws an index error.
    /// </summary>
    public static ConfigStageCamAnim GetConfigAnimFromString(string csvString)
    {
        ConfigStageCamAnim cnfCamAnim = new ConfigStageCamAnim();
        // Because of that trailing tab, splitting yields one more element than there are fields,
        // and the loop reads only the first n.
        string[] cnfValArr = csvString.Split(new char[] { '\t' }, System.StringSplitOptions.None);
        System.Reflection.FieldInfo[] cnfProps = cnfCamAnim.GetType().GetFields();
        for (int i = 0; i < cnfProps.Length; i++)
        {
            System.Reflection.FieldInfo cnfPpty = cnfProps[i];
            // Column i goes to field i, so the writer and the reader must see the fields in the
            // same order.
            cnfPpty.SetValue(cnfCamAnim, ConfigSerDataBase.GetValue(cnfValArr[i], cnfPpty.FieldType));
        }
        return cnfCamAnim;
    }
}
