using System;

/// <summary>
/// Plain data for one timed call. It holds no timing logic itself.
/// </summary>
public class UTimer
{
	public float delay;						//延时 
	public bool ignoreTimeScale;			//是否不受TimeScale影响
	public int 	loop;						//循环次数
	public int	count;						//计数
	public float time; 						//已经过去的时间
	public Action<object[]> action;			//执行的function
	public Action simpleAction;				//简单的无参Action
	public object[] args;					//参数
}
