/*
 * A plain serializable record of one task reward entry, with no behaviour.
 */
using System;

[Serializable]
public class TaskAward
{
    public int career;
    public int awardId;
    public int awardValue;
    public bool awardIsBind;
}
