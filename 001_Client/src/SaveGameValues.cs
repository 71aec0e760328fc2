/*
 * Unity component that logs a fixed notice every frame while RunNow is true.
 */
using UnityEngine;
public class SaveGameValues : MonoBehaviour
{
    public bool RunNow = false;
    public string Cmd = "Save";
    void Update()
    {
        if (RunNow)
        {
            Log.Debug("SaveGameValues脚本已停止使用~");
        }
    }
}
