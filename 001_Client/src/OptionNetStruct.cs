/// <summary>
/// Integer state of one player for network sync: input bit flags, state-machine status, colour,
/// position, speeds and status values. Copy overwrites all ten fields from another instance, which
/// must be non-null.
/// </summary>
public class OptionNetStruct {
    public int Input;   //专门用来记录按键信息 ,1<<0 左移动 ；1<<1 右移动； 1<<2 跳跃 ；1<<3 停止
    public int FSM_Status;
    public int Color;
    public int PosX;
    public int PosY;
    public int SpeedX;
    public int SpeedY;
    public int AddSpped;
    public int ClimRate;
    public int DizzinStatus;

    public void Copy(OptionNetStruct cp) {
        this.Input = cp.Input;
        this.FSM_Status = cp.FSM_Status;
        this.Color = cp.Color;
        this.PosX = cp.PosX;
        this.PosY = cp.PosY;
        this.SpeedX = cp.SpeedX;
        this.SpeedY = cp.SpeedY;
        this.AddSpped = cp.AddSpped;
        this.ClimRate = cp.ClimRate;
        this.DizzinStatus = cp.DizzinStatus;
    }
}
