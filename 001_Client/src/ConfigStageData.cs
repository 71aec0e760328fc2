/*
 * Holds one stage's settings: ids and names, start and finish points, camera offsets and rotation,
 * and movement tuning values. ToCSVString and StrDicToConfig walk its public fields by reflection,
 * and each stops two entries before the end of the GetFields list.
 */
using UnityEngine;
using System.Collections.Generic;

public class ConfigStageData : ConfigBase
{
    public int id;
    public string name;
    public string StageID = string.Empty;
    public string StageNameCn = string.Empty;
    public string Index = string.Empty;
    public string Star = "0";
    public float StartX;
    public float StartY;
    public float StartZ;
    public float FinishX;
    public float FinishY;
    public float FinishZ;
    public float Xdistance;
    public float Ydistance;
    public float Zdistance;
    public float RotCamX;
    public float RotCamY;
    public float RotCamZ;
    
    public float MoveSpeedX = 11;
    
    public float JumpValue = 7;

    public float Gravity = 20;

    public float KeepJump = 8;    // 空中跳跃虚拟摇杆停留时间

    public float SpeedRun = 6;    //吃了加速卡的速度

    public float SpeedReduce = 2;   //产生减速的速度

    public float DizTime = 1;       //被晕眩的时间

    public float DizSlowBuffRate = 0.5f;   //减速道具产生减速的速度比例

    /// <summary>
    /// Built fresh from the three float fields on each read. There is no setter.
    /// </summary>
    public Vector3 StartPos
    {
        get {
            return new Vector3(StartX, StartY, StartZ);
        }
    }

    public Vector3 FinishPos
    {
        get {
            return new Vector3(FinishX, FinishY, FinishZ);
        }
    }

    public string ToCSVString() {
        System.Reflection.FieldInfo[] props = GetType().GetFields();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // The last two entries that GetFields returns are not written.
        int endIndex = props.Length - 2;
        for (int i = 0; i < endIndex; i++)
        {
            System.Reflection.FieldInfo pInfo = props[i];
            // Append uses each value's ToString, so the float format follows the current culture.
            // The row ends with a tab.
            sb.Append(pInfo.GetValue(this));
            sb.Append("\t");
        }
        string result = sb.ToString();
        sb.Length = 0;
        sb = null;
        return result;
    }

    public static ConfigStageData StrDicToConfig(Dictionary<string, string> dicStageValue)
    {
        ConfigStageData csd = new ConfigStageData();
        System.Reflection.FieldInfo[] props = csd.GetType().GetFields();
        // Uses the same cut-off as ToCSVString, so the last two fields always keep their defaults
        // here.
        int endIndex = props.Length - 2;
        for (int i = 0; i < endIndex; i++)
        {
            System.Reflection.FieldInfo pInfo = props[i];
            // Fields missing from the dictionary keep their defaults. For example, {"MoveSpeedX":
            // "9.5"} sets only MoveSpeedX and leaves JumpValue at 7.
            if (dicStageValue.ContainsKey(pInfo.Name))
            {
                System.Type ptyType = pInfo.FieldType;
                if (ptyType == typeof(int))
                {
                    // Parse throws on text that is not a valid number or bool.
                    pInfo.SetValue(csd, int.Parse(dicStageValue[pInfo.Name]));
                }
                else if (ptyType == typeof(float))
                {
                    pInfo.SetValue(csd, float.Parse(dicStageValue[pInfo.Name]));
                }
                else if (ptyType == typeof(bool))
                {
                    pInfo.SetValue(csd, bool.Parse(dicStageValue[pInfo.Name]));
                }
                else
                {
                    // Any other field type is given the raw string.
                    pInfo.SetValue(csd, dicStageValue[pInfo.Name]);
                }
            }
        }
        return csd;
    }

}
