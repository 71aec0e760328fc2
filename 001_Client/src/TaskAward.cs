using Assets.Scripts.Common;
using Client;
using System;
using TaskGoal = Client.TaskGoal;

/// <summary>
/// Award entry; the field meanings come from the task data it is deserialized from.
/// </summary>
[Serializable]
public class TaskAward
{
    public int career;
    public int awardId;
    public int awardValue;
    public bool awardIsBind;
}
